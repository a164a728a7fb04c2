/*
 * Keeps leaderboard entries grouped by division name, a static table of the districts in each
 * division, and a lookup of display strings for district names. LeaderBoards instances store one
 * entry list per division key through SetLeaderboard and return it through GetLeaderboard.
 * DistUnderDiv starts empty, so PopulateDistUnderDiv must run before it is read; it fills eight
 * division keys and an "All" key. GetDisDivBanglaName does not use that table, but it matches on
 * the same English district names.
 */
using System.Collections.Generic;
public class LBEntry
{
	private string div;
	public int Score;
	public int rank;
	public string userName;
	public LBEntry (string div,int Score,int rank,string userName)
	{
		this.div = div;
		this.Score = Score;
		this.rank = rank;
		this.userName = userName;
	}
}
public	class LeaderBoards
{

	/// <summary>
	/// Keyed by division string. Each value is the list instance the caller passed in, so later
	/// changes the caller makes to that list show up here.
	/// </summary>
	public Dictionary<string, List<LBEntry>> leaderboards = new Dictionary<string, List<LBEntry>>();

	public	 LeaderBoards()
	{

	}

    /// <summary>
    /// Removes every division key, so a GetLeaderboard call after this throws until SetLeaderboard
    /// runs again.
    /// </summary>
    public void ClearLeaderBoards()
    {
        leaderboards.Clear();
    }

	/// <summary>
	/// Uses the indexer, so a division never passed to SetLeaderboard throws KeyNotFoundException;
	/// it does not return null or an empty list.
	/// </summary>
	public	List<LBEntry> GetLeaderboard (string div)
	{
		return leaderboards [div];
	}
	/// <summary>
	/// Replaces an existing list or adds a new key. Calling it twice with the same div keeps only
	/// the second list.
	/// </summary>
	public void SetLeaderboard (string div,List<LBEntry> lbData)
	{ 
		if (leaderboards.ContainsKey (div)) {
			leaderboards [div] = lbData;
		} else {
			leaderboards.Add (div, lbData);
		}

	}

	/// <summary>
	/// Static and shared by all callers. It stays empty until PopulateDistUnderDiv runs, so a
	/// lookup before then throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<string,List<string>> DistUnderDiv = new Dictionary<string,List<string>>();

	/// <summary>
	/// Builds one list per division: Barisal 6, Chittagong 11, Khulna 10, Mymensingh 4, Rajshahi 8,
	/// Rangpur 8, Sylhet 4 and Dhaka 13 names, for 64 districts in all.
	/// </summary>
	public static void PopulateDistUnderDiv()
	{
		List<string> barisaldist = new List<string> ();
		barisaldist.Add ("Barguna");
		barisaldist.Add ("Barisal");
		barisaldist.Add ("Bhola");
		barisaldist.Add ("Jhalokati");
		barisaldist.Add ("Patuakhali");
		barisaldist.Add ("Pirojpur");

		List<string> chitdist = new List<string> ();
		chitdist.Add ("Bandarban");
		chitdist.Add ("Brahmanbaria");
		chitdist.Add ("Chandpur");
		chitdist.Add ("Chittagong");
		chitdist.Add ("Comilla");
		chitdist.Add ("Cox's Bazar");
		chitdist.Add ("Feni");
		chitdist.Add ("Khagrachhari");
		chitdist.Add ("Lakshmipur");
		chitdist.Add ("Noakhali");
		chitdist.Add ("Rangamati");

		List<string> khulnadist = new List<string> ();
		khulnadist.Add ("Bagerhat");
		khulnadist.Add ("Chuadanga");
		khulnadist.Add ("Jessore");
		khulnadist.Add ("Jhenaidah");
		khulnadist.Add ("Khulna");
		khulnadist.Add ("Kushtia");
		khulnadist.Add ("Magura");
		khulnadist.Add ("Meherpur");
		khulnadist.Add ("Narail");
		khulnadist.Add ("Satkhira");

		List<string> mymensingdist = new List<string> ();
		mymensingdist.Add ("Jamalpur");
		mymensingdist.Add ("Mymensingh");
		mymensingdist.Add ("Netrokona");
		mymensingdist.Add ("Sherpur");

		List<string> rajshahidist = new List<string> ();
		rajshahidist.Add ("Bogra");
		rajshahidist.Add ("Joypurhat");
		rajshahidist.Add ("Naogaon");
		rajshahidist.Add ("Natore");
		rajshahidist.Add ("Chapai Nawabganj");
		rajshahidist.Add ("Pabna");
		rajshahidist.Add ("Rajshahi");
		rajshahidist.Add ("Sirajganj");

		List<string> rangpurdist = new List<string> ();
		rangpurdist.Add ("Dinajpur");
		rangpurdist.Add ("Gaibandha");
		rangpurdist.Add ("Kurigram");
		rangpurdist.Add ("Lalmonirhat");
		rangpurdist.Add ("Nilphamari");
		rangpurdist.Add ("Panchagarh");
		rangpurdist.Add ("Rangpur");
		rangpurdist.Add ("Thakurgaon");

		List<string> sylhetdist = new List<string> ();
		sylhetdist.Add ("Habiganj");
		sylhetdist.Add ("Moulvibazar");
		sylhetdist.Add ("Sunamganj");
		sylhetdist.Add ("Sylhet");

		List<string> dhakadist = new List<string> ();
		dhakadist.Add ("Dhaka");
		dhakadist.Add ("Faridpur");
		dhakadist.Add ("Gazipur");
		dhakadist.Add ("Gopalganj");
		dhakadist.Add ("Kishoreganj");
		dhakadist.Add ("Madaripur");
		dhakadist.Add ("Manikganj");
		dhakadist.Add ("Munshiganj");
		dhakadist.Add ("Narayanganj");
		dhakadist.Add ("Narsingdi");
		dhakadist.Add ("Rajbari");
		dhakadist.Add ("Shariatpur");
		dhakadist.Add ("Tangail");


		// AddRange copies the names into a new list, so "All" holds its own 64 entries in the
		// order Barisal through Dhaka. Later changes to a division list do not reach it.
		List<string> allDist= new List<string> ();
		allDist.AddRange (barisaldist);
		allDist.AddRange (chitdist);
		allDist.AddRange (khulnadist);
		allDist.AddRange (mymensingdist);
		allDist.AddRange (rajshahidist);
		allDist.AddRange (rangpurdist);
		allDist.AddRange (sylhetdist);
		allDist.AddRange (dhakadist);



		// The table is cleared first because Dictionary.Add throws ArgumentException on a key that
		// already exists. Without the Clear, a second call would fail at the "All" key.
		DistUnderDiv.Clear ();
		DistUnderDiv.Add ("All", allDist);
		DistUnderDiv.Add ("Barisal", barisaldist);
		DistUnderDiv.Add ("Chittagong", chitdist);
		DistUnderDiv.Add ("Khulna", khulnadist);
		DistUnderDiv.Add ("Mymensingh", mymensingdist);
		DistUnderDiv.Add ("Rajshahi", rajshahidist);
		DistUnderDiv.Add ("Rangpur", rangpurdist);
		DistUnderDiv.Add ("Sylhet", sylhetdist);
		DistUnderDiv.Add ("Dhaka", dhakadist);

	}

	/// <summary>
	/// Compares with ==, which is an exact, case-sensitive match. Each of the 64 district names
	/// from PopulateDistUnderDiv has one branch that returns its fixed string. The division names
	/// match only because each one is also a district name.
	/// </summary>
	public static	string GetDisDivBanglaName(string engName)
	{
		// Starts empty so that an unmatched name falls through to the return below unchanged.
		string banStr = string.Empty;

		if (engName == "Dhaka")
			banStr="XvKv";
		else if (engName == "Faridpur")
			banStr="dwi`cyi";
		else if (engName == "Gazipur")
			banStr="MvRxcyi";
		else if (engName == "Gopalganj")
			banStr="†MvcvjMÄ";
		else if (engName == "Kishoreganj")
			banStr="wK‡kviMÄ";
		else if (engName == "Madaripur")
			banStr="gv`vixcyi";
		else if (engName == "Manikganj")
			banStr="gvwbKMÄ";
		else if (engName == "Munshiganj")
			banStr="gyÝxMÄ";
		else if (engName == "Narayanganj")
			banStr="bvivqYMÄ";
		else if (engName == "Narsingdi")
			banStr="biwms`x";
		else if (engName == "Rajbari")
			banStr="ivRevox";
		else if (engName == "Shariatpur")
			banStr="kixqZcyi";
		else if (engName == "Tangail")
			banStr="Uv½vBj";
		else if (engName == "Habiganj")
			banStr="nweMÄ";
		else if (engName == "Moulvibazar")
			banStr="†gŠjfxevRvi";
		else if (engName == "Sunamganj")
			banStr="mybvgMÄ";
		else if (engName == "Sylhet")
			banStr="wm‡jU";
		else if (engName == "Dinajpur")
			banStr="w`bvRcyi";
		else if (engName == "Gaibandha")
			banStr="MvBevÜv";
		else if (engName == "Kurigram")
			banStr="KzwoMÖvg";
		else if (engName == "Lalmonirhat")
			banStr="jvjgwbinvU";
		else if (engName == "Nilphamari")
			banStr="bxjdvgvix";
		else if (engName == "Panchagarh")
			banStr="cÂMo";
		else if (engName == "Rangpur")
			banStr="iscyi";
		else if (engName == "Thakurgaon")
			banStr="VvKziMvuI";
		else if (engName == "Bogra")
			banStr="e¸ov";
		else if (engName == "Joypurhat")
			banStr="RqcyinvU";
		else if (engName == "Naogaon")
			banStr="bIMvu";
		else if (engName == "Natore")
			banStr="bv‡Uvi";
		else if (engName == "Chapai Nawabganj")
			banStr="PvucvBbeveMÄ";
		else if (engName == "Pabna")
			banStr="cvebv";
		else if (engName == "Rajshahi")
			banStr="ivRkvnx";
		else if (engName == "Sirajganj")
			banStr="wmivRMÄ";
		else if (engName == "Jamalpur")
			banStr="Rvgvjcyi";
		else if (engName == "Mymensingh")
			banStr="gqgbwmsn";
		else if (engName == "Netrokona")
			banStr="†bÎ‡Kvbv";
		else if (engName == "Sherpur")
			banStr="†kicyi";
		else if (engName == "Bagerhat")
			banStr="ev‡MinvU";
		else if (engName == "Chuadanga")
			banStr="PzqvWv½v";
		else if (engName == "Jessore")
			banStr="h‡kvi";
		else if (engName == "Jhenaidah")
			banStr="wSbvB`n";
		else if (engName == "Khulna")
			banStr="Lyjbv";
		else if (engName == "Kushtia")
			banStr="Kzwóqv";
		else if (engName == "Magura")
			banStr="gv¸iv";
		else if (engName == "Meherpur")
			banStr="†g‡nicyi";
		else if (engName == "Narail")
			banStr="bovBj";
		else if (engName == "Satkhira")
			banStr="mvZw¶iv";
		else if (engName == "Bandarban")
			banStr="ev›`ievb";
		else if (engName == "Brahmanbaria")
			banStr="eªvþYevwoqv";
		else if (engName == "Chandpur")
			banStr="Pvu`cyi";
		else if (engName == "Chittagong")
			banStr="PÆMÖvg";
		else if (engName == "Comilla")
			banStr="Kzwgj\u00ADv";
		else if (engName == "Cox's Bazar")
			banStr="K·evRvi";
		else if (engName == "Feni")
			banStr="†dbx";
		else if (engName == "Khagrachhari")
			banStr="LvMovQwo";
		else if (engName == "Lakshmipur")
			banStr="j²xcyi";
		else if (engName == "Noakhali")
			banStr="†bvqvLvjx";
		else if (engName == "Rangamati")
			banStr="iv½vgvwU";
		else if (engName == "Barguna")
			banStr="ei¸bv";
		else if (engName == "Barisal")
			banStr="ewikvj";
		else if (engName == "Bhola")
			banStr="†fvjv";
		else if (engName == "Jhalokati")
			banStr="SvjKvwV";
		else if (engName == "Patuakhali")
			banStr="cUzqvLvjx";
		else if (engName == "Pirojpur")
			banStr="wc‡ivRcyi";

		// A name with no branch, such as "All" or "dhaka", returns string.Empty and throws no
		// exception, so callers must handle an empty label.
		return banStr;

	}

}
