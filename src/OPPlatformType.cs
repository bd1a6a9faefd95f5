/// <summary>
/// Platform IDs read or set through IExternalCaller.CurrentOPPlatformType, with None at -1 and
/// explicit values not ordered by declaration. Two pairs share a number, TankGuoPan and
/// TankChachaGuopan at 2057 and TankHuli_Android and TankHuli at 2403. Each pair compares equal,
/// and converting that number back to a name yields only one of them.
/// </summary>
public enum OPPlatformType
{
	None = -1,
	TankPP = 2002,
	TankDangleAndroid = 2003,
	TankUC = 2004,
	TankTongbutui = 2005,
	TankKuaiyong = 2008,
	TankeDangleIOS = 2009,
	XiaoMi = 2011,
	Tank360 = 2013,
	TankGuoPan = 2057,
	TankOPPO = 2014,
	TankJiFeng = 2022,
	TankBaidu = 1301,
	TankToutiao = 2056,
	TankKaopu = 2059,
	TankChongchong = 2142,
	TankMuZhiWan = 2041,
	TankMuZhiWan_SAMSUNG = 2246,
	TankYingYongBao = 1211,
	Tankm4399 = 2040,
	TankYouLong = 2053,
	TankHuaWei = 2021,
	TankLianXiang = 2027,
	Tank7k7k = 2406,
	TankFeizhi = 2267,
	TankAiYingYong = 2074,
	I4 = 2030,
	TankiTools = 2031,
	TankXY = 2032,
	TankHaima = 2033,
	TankJL = 2037,
	TankVivo = 2038,
	TankMuMaYi = 2401,
	TankTS = 2404,
	TankOpera = 2405,
	TankD1YingYong = 2120,
	Tank_YingYongHui = 2023,
	TankHuli_Android = 2403,
	TankHuli = 2403,
	TankKuPai = 2052,
	TankChachaGuopan = 2057,
	TankDouWan = 2065,
	TankIPingGuo = 2236,
	TankLe8 = 2235,
	TankAppStore = 2402,
	TankHaiMaWan = 2408,
	TankAndroidGuoPan = 2409
}
