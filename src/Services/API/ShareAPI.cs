/*
 * Encodes the texture to PNG and then to Base64. It passes the title, message and image string to
 * a static method of a native Java share class.
 */
using UnityEngine;

namespace Services.API
{
	public class ShareAPI
	{
		// Android
		public static void ShareImage (string title, string message, Texture2D texture)
		{
			byte[] byteArray= texture.EncodeToPNG ();
			string base64String= System.Convert.ToBase64String (byteArray);
			
			AndroidJavaClass androidPlugin = new AndroidJavaClass("ralvetro.com.nativeshare.NativeShare");
			using (androidPlugin)
			{
				androidPlugin.CallStatic("shareImage", new string[]{title, message, base64String});
			}
		}
	}
}
