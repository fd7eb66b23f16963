#region value

namespace PluginProps
{
    /// <summary>
    /// 广告类型
    /// </summary>
    public enum AdType
    {
        /// <summary>
        /// banner广告
        /// </summary>
        BANNER            = 1,

        /// <summary>
        /// 巨幅广告
        /// </summary>
        SQUARE            = 2,

        LEADERBOARD       = 3,

        LARGEBANNER       = 4,

        SMARTBANNER       = 5,
    }

    /// <summary>
    /// 广告位置
    /// </summary>
    [System.Flags]
	public enum AdPos
	{
		/// <summary>
		/// Each value is a single bit so that positions can be combined with OR, as AdUserPos does.
		/// </summary>
		LEFT              = 1 << 0,
		TOP               = 1 << 1,
		RIGHT             = 1 << 2,
		BOTTOM            = 1 << 3,

		CENTER_VERTICAL   = 1 << 4,
		CENTER_HORIZONTAL = 1 << 5,
        CENTER            = 1 << 6
    }

    /// <summary>
    /// ios广告用户位置
    /// </summary>
    [System.Flags]
    public enum AdUserPos
    {
        /// <summary>
        /// Each user position is an OR of AdPos flags, e.g. TOPLEFT 3 = LEFT 1 | TOP 2, and TOP 34
        /// = TOP 2 | CENTER_HORIZONTAL 32.
        /// </summary>
        TOPLEFT           = 3,
        TOP               = 34,
        TOPRIGHT          = 6,
        /// <summary>
        /// LEFT 17 = LEFT 1 | CENTER_VERTICAL 16, and CENTER 48 = CENTER_VERTICAL 16 |
        /// CENTER_HORIZONTAL 32.
        /// </summary>
        LEFT              = 17,
        CENTER            = 48,
        RIGHT             = 20,
        BOTTOMLEFT        = 9,
        /// <summary>
        /// BOTTOM 40 = BOTTOM 8 | CENTER_HORIZONTAL 32, and BOTTOMRIGHT 12 = RIGHT 4 | BOTTOM 8.
        /// </summary>
        BOTTOM            = 40,
        BOTTOMRIGHT       = 12,
    }

    /// <summary>
    /// ios广告用户类型
    /// </summary>
    public enum AdUserType
    {
        /// <summary>
        /// banner广告
        /// </summary>
		BANNER            = 1,

        /// <summary>
        /// 巨幅广告
        /// </summary>
        SQUARE = 2,
    }

    /// <summary>
    /// 内购回调类型
    /// </summary>
    public enum InAppType
    {
        /// <summary>
        /// These values are fixed numbers, so changing one alters the meaning of any code passed
        /// across.
        /// </summary>
        InAppNoPayment = 0,

        /// <summary>
        /// 不想购买东西
        /// </summary>
        InAppNoWantToBuy = 1,

        /// <summary>
        /// 想购买东西
        /// </summary>
        InAppWantToBuy = 2,

        /// <summary>
        /// 没有购买道具
        /// </summary>
        InAppFailed = 3,

        /// <summary>
        /// 回复购买
        /// </summary>
        InAppRestored = 4,

        /// <summary>
        /// 回复购买失败
        /// </summary>
        InAppRestoredFailed = 5,

        /// <summary>
        /// 购买
        /// </summary>
        InAppBuyed = 6,

        /// <summary>
        /// 已经退款
        /// </summary>
        InAppRefound = 7,
    }

    [System.Flags]
    public enum CalendarUnit
    {
        Year   = 4,
        Month  = 8,
        Day    = 16,
        Hour   = 32,
        Minute = 64,
        Second = 128,
        Week   = 256
    }

}

#endregion
