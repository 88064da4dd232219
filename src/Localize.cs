using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.Json;

/// <summary>
/// Texts by key in the current language, from Resources/Localization/&lt;language&gt;.json.
/// </summary>
public class Localize 
{
	public static Localize Instance = new Localize();
	public string language = "English";
	private Dictionary<string, string> texts;
	
	/// <summary>
	/// GetMemberName(() => Messages.x) gives "x".
	/// </summary>
	public static string GetMemberName<T>( Expression<Func<T>> member )
	{
		return ( (MemberExpression)member.Body ).Member.Name;
	}
	
	public string GetTextValue( string name )
	{
		if( texts == null ) {
			texts = JsonSerializer.Deserialize<Dictionary<string, string>>( Resources.Load( "Localization/" + language ).ToString() );
		}
		return texts[name];
	}
}
