/*
 * Groups constant identifier strings: one mastery achievement for each of twelve packs and one
 * high-score leaderboard, so callers pass these names instead of literals.
 */
using UnityEngine;

public static class GPGSIds
{
	/// <summary>
	/// Being const, each value is copied into calling code when compiled, so changing one needs a
	/// rebuild of every caller.
	/// </summary>
	public const string achievement_pisces_pack_mastery = "ACHIEVEMENT_PISCES_PACK_MASTERY_ID";
	public const string achievement_scorpius_pack_mastery = "ACHIEVEMENT_SCORPIUS_PACK_MASTERY_ID";
	public const string achievement_virgo_pack_mastery = "ACHIEVEMENT_VIRGO_PACK_MASTERY_ID";
	public const string achievement_leo_pack_mastery = "ACHIEVEMENT_LEO_PACK_MASTERY_ID";
	public const string achievement_gemini_pack_mastery = "ACHIEVEMENT_GEMINI_PACK_MASTERY_ID";
	public const string achievement_libra_pack_mastery = "ACHIEVEMENT_LIBRA_PACK_MASTERY_ID";
	/// <summary>
	/// The only leaderboard id here, set among the achievement entries.
	/// </summary>
	public const string leaderboard_high_score = "LEADERBOARD_HIGH_SCORE_ID";
	public const string achievement_aries_pack_mastery = "ACHIEVEMENT_ARIES_PACK_MASTERY_ID";
	public const string achievement_sagittarius_pack_mastery = "ACHIEVEMENT_SAGITTARIUS_PACK_MASTERY_ID";
	public const string achievement_capricornus_pack_mastery = "ACHIEVEMENT_CAPRICORNUS_PACK_MASTERY_ID";
	public const string achievement_cancer_pack_mastery = "ACHIEVEMENT_CANCER_PACK_MASTERY_ID";
	public const string achievement_aquarius_pack_mastery = "ACHIEVEMENT_AQUARIUS_PACK_MASTERY_ID";
	public const string achievement_taurus_pack_mastery = "ACHIEVEMENT_TAURUS_PACK_MASTERY_ID";
}
