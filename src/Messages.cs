/// <summary>
/// The keys of the localized texts: Localize.GetMemberName(() => Messages.x) gives "x".
/// </summary>
public class Messages 
{
	public static string rate, if_you_like_this_game, shared_title, download_this_amazing_game;
	public static string paused, resume_game, ok, resume, no, yes;
	public static string error, success, you_got_rubies, new_character, not_enough_ruby, all_characters_unlocked;
	public static string revival, revival_offer, video_failed;
}
