/// <summary>
/// Shared string constants: social and store links, the leaderboard id, the menu UI tag, and the
/// KEY_HS and KEY_FIRST_AD_SERVED key strings. Buttons.Like opens FB_PAGE_LINK.
/// </summary>
public class CONSTANT 
{
	public const string FB_APP_LINK = "https://fb.me/YOUR_FB_APP_ID";
	public const string FB_IMAGE = "https://www.studio.example/common/fb/tunnel.png";
	public const string FB_PAGE_LINK = "https://www.facebook.com/ExampleStudio/";
	
	public const string KEY_HS = "key_hs";
	public const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	public const string RATE_URL = "https://play.google.com/store/apps/details?id=com.example.tunnel";
	public const string TAG_MENU_UI = "UIMenu";
	public const string KEY_FIRST_AD_SERVED = "FirstAdServed";
}
