/// <summary>
/// Google Play Games leaderboard and achievement ids, one per city in CityManager order: city 0
/// (code "") and city 1 (code "_KotaRoma"). StatisticManager indexes them with the tm_city value.
/// </summary>
public static class PlayServiceIDMapper
{
    /// <summary>
    /// LeadTotalTap's length, two entries from Ids, is also the city count that
    /// PlayServiceController loops over for save keys and offline timestamps, so adding a city here
    /// also widens what the cloud save holds.
    /// </summary>
    public static readonly string[] LeadTotalTap = Ids("leaderboard_total_tap");
    public static readonly string[] LeadCurrentCoin = Ids("leaderboard_current_coin");
    public static readonly string[] LeadAllCoin = Ids("leaderboard_all_coin");
    public static readonly string[] LeadCPS = Ids("leaderboard_coin_per_second");

    /// <summary>
    /// Each of the three achievement groups has five ids, matching the five tiers per group that
    /// the cloud save stores.
    /// </summary>
    public static readonly string[] CalonPengusaha = Ids("achievement_calon_pengusaha");
    public static readonly string[] PengusahaBaru = Ids("achievement_pengusaha_baru");
    public static readonly string[] PengusahaHandal = Ids("achievement_pengusaha_handal");
    public static readonly string[] PengusahaSukses = Ids("achievement_pengusaha_sukses");
    public static readonly string[] PengusahaSuper = Ids("achievement_pengusaha_super");

    public static readonly string[] CalonArsitek = Ids("achievement_calon_arsitek");
    public static readonly string[] ArsitekBaru = Ids("achievement_arsitek_baru");
    public static readonly string[] ArsitekHandal = Ids("achievement_arsitek_handal");
    public static readonly string[] ArsitekSukses = Ids("achievement_arsitek_sukses");
    public static readonly string[] ArsitekSuper = Ids("achievement_arsitek_super");

    public static readonly string[] TempatNgetem = Ids("achievement_tempat_ngetem");
    public static readonly string[] Pangkalan = Ids("achievement_pangkalan");
    public static readonly string[] TerminalKecil = Ids("achievement_terminal_kecil");
    public static readonly string[] TerminalBesar = Ids("achievement_terminal_besar");
    public static readonly string[] TerminalSuper = Ids("achievement_terminal_super");

    /// <summary>
    /// Returns [name, name + "_kotaroma"], so index 0 is city 0 and index 1 is city 1:
    /// Ids("leaderboard_total_tap") gives "leaderboard_total_tap" and
    /// "leaderboard_total_tap_kotaroma".
    /// </summary>
    static string[] Ids(string name)
    {
        return new string[] { name, name + "_kotaroma" };
    }
}
