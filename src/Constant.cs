/*
 * Gathers string constants, mostly named as save-data keys, in one place so every use shares one
 * spelling.
 */
using UnityEngine;

/// <summary>
/// Members are const, so C# copies each value into referencing code at compile time; a changed
/// value takes effect only in code rebuilt against it.
/// </summary>
public class Constant
{
	/// <summary>
	/// All values here differ, but they share no single prefix (tm_, tap_, save_ or none). A new
	/// value has to be checked against the whole list.
	/// </summary>
	public const string SAVEDATA_CITY_INDEX = "tm_city";

	public const string SAVEDATA_OFFLINE_TIMESTAMP = "tap_offtime";

	public const string SAVE_ONYX_LOGIN_SUCCESS = "tap_onyx_login";

	public const string SAVE_ONYX_GOOGLE_TOKEN = "tap_onyx_token";

	public const string SAVEDATA_GAME_PASSIVE_INCOME_TIMES_10 = "tap_gpi10";

	public const string SAVEDATA_GAME_PASSIVE_PERCENTAGE = "tap_gpp";

	public const string SAVEDATA_ANGKOT_LEVEL = "tm_alv";

	/// <summary>
	/// Values ending in an underscore are prefixes completed by appending a suffix. A suffix that
	/// reproduced another key in this class would make the two collide.
	/// </summary>
	public const string SAVEDATA_PASSIVE_LEVEL_PREFIX = "tm_plv_";

	public const string SAVEDATA_PASSIVE_NV_LEVEL_PREFIX = "tm_pnvl_";

	public const string SAVEDATA_OFFLINE_LEVEL = "tm_olv";

	public const string SAVEDATA_COIN = "tm_co";
	
	public const string SAVEDATA_KUPON = "tm_coupon";

	public const string SAVE_TOTAL_INCOME = "tm_total_income";

	public const string SAVE_INCOME_TAP = "tm_tap_income";

	public const string SAVE_TOTAL_TAP = "tm_total_tap";

	public const string SAVE_INCOME_PER_SECOND = "tm_income_per_second";

	public const string SAVE_TOTAL_THR = "tm_total_thr";

	public const string SAVE_FIRST_LOGIN = "tm_first_login";

	public const string SAVE_PLAY_TIME = "tm_play_time";

	public const string SAVE_TOTAL_SPENDING = "tm_total_spending";

	public const string SAVEDATA_2X_PERMANENT = "tm_2x_permanent";

	public const string SOUND_DATA = "save_sound";
	
	public const string SAVE_TAKO_2X_TIMESTAMP = "tm_tako_timestamp";

	public const string SAVE_2X_TAKO = "tm_2x_tako";

	public const string SAVE_2X_TAKO_TIME = "tm_2x_tako_time";

	public const string SAVE_HIDE_ADMOB = "tm_hide_admob";

	public const string LAST_FB_POPUP_SHOWN = "tm_fb_login_shown";

	public const string FIRST_TIME_FB_LOGIN = "tm_fb_login_firsttime";

	public const string SAVE_SKIP_TUTORIAL = "tm_tutorial_finished";

	public const string SAVE_TAKO_TUTORIAL = "tm_tutorial_tako";

	public const string SAVE_AYAM_TUTORIAL = "tm_tutorial_ayam";

	public const string SAVE_MUDIK_TUTORIAL = "tm_tutorial_mudik";

	public const string SAVE_CITY_TUTORIAL = "tm_tutorial_city";

	public const string SAVE_ACHIEVEMENT_PENGUSAHA = "tm_achievement_pengusaha";

	public const string SAVE_ACHIEVEMENT_ARSITEK = "tm_achievement_arsitek";

	public const string SAVE_ACHIEVEMENT_TERMINAL = "tm_achievement_terminal";

	public const string SAVEDATA_BONUS_VIDEO_TIME = "tm_bonus_video_time";

	public const string SAVEDATA_BONUS_VIDEO = "tm_bonus_video";

	public const string SAVEDATA_BONUS_SHARE_TIME = "tm_bonus_share_time";

	public const string SAVEDATA_BONUS_SHARE = "tm_bonus_share";

	public const string SAVE_BONUS_AGUSTUS = "tm_bonus_agustus1";

	/// <summary>
	/// Short values like these carry little meaning on their own, so find their uses by constant
	/// name rather than by value.
	/// </summary>
	public const string SAVE_ANALYTIC_CHEAT_FIRST = "tm_ch_fi";

	public const string SAVE_ANALYTIC_FIRST_GAMEPLAY = "tm_scr_gm";

	public const string SAVE_ANALYTIC_FIRST_GENERIC_PREFIX = "tm_firgen_";

	public const string SAVEDATA_TAP_COUNTER_PREF = "tm_thr_tap";

	public const string SAVEDATA_CELENGAN_LEVEL_PREF = "tm_thr_level";

	/// <summary>
	/// These three values drop the lowercase, prefixed style used elsewhere; exact-string lookups
	/// must match their case.
	/// </summary>
	public const string SAVEDATA_LIKE_FB_PREFS = "LikeFB";

	public const string SAVEDATA_FOLLOW_TWITTER_PREFS = "FollowTwitter";

	public const string SAVEDATA_MORE_GAMES_PREFS = "MoreGames";

	public const string SAVEDATA_VOUCHER_COUNT = "tm_vou_c";

	public const string SAVEDATA_VOUCHER_LAST_REQUEST = "tm_vou_h";

	public const string ANDROID_STORE_ID = "YOUR_ANDROID_STORE_ID";

	public const string IOS_STORE_ID = "YOUR_IOS_STORE_ID";

	public const string SAVE_HAS_RATE = "tm_has_rate";

	public const string SAVE_LAST_RATE = "tm_last_rate";

	public const string SAVE_HAS_BONUS_2_DAY = "tm_has_bonus_day2";

	public const string SAVEDATA_CITY_UNLOCK_PREFIX = "tm_city_unlock_";

	public const string SAVE_MUDIK_TUTORIAL_TIMESTAMP = "tm_mudik_timestamp";

	public const string SAVE_MUDIK_ITINERARY = "tm_mudik_itinerary";

	public const string SAVE_MOREGAMES_SEEN_PREFIX = "tm_moregames_";

	public const string SAVE_FANSIS = "tm_fansis";

	public const string AUTOSAVE_ACTIVATED = "tm_autosave_active";
}
