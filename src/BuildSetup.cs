/*
 * Describes which Unity scenes a build ships and how they are grouped. Instant scenes form a flat,
 * ordered list of name and path pairs chosen from BuildFlags and the target platform. The
 * remaining scenes come lazily from GetCachedLevels as ScenesPack dictionaries mapping scene name
 * to asset path, each tagged with a Pack id and a useFast flag. Init reads the flags and platform
 * from GlobalSetup and fills the static InstantScenes and OtherPacks lists. GetInstantScenesSize
 * and GetFirstStreamedLevel depend on the same flag choices as GetInstantScenesSet, so the three
 * must change together.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
/// <summary>
/// A ScenesPack is itself the map from scene name to asset path; like any Dictionary, Add throws on
/// a repeated name.
/// </summary>
public class ScenesPack : Dictionary<string, string>
{
    public Pack name;
    /// <summary>
    /// Set per pack in GetCachedLevels: true for the main menu packs, the level01 packs and the
    /// level04 packs, false for all later ones.
    /// </summary>
    public bool useFast;

    public ScenesPack(Pack name, bool isFast)
    {
        this.name = name;
        this.useFast = isFast;
    }
}
public static class BuildSetup
{
    /// <summary>
    /// Both lists are replaced by Init and stay null until it runs.
    /// </summary>
    public static List<ScenesPack> OtherPacks;
    public static List<KeyValuePair<string, string>> InstantScenes;
    /// <summary>
    /// Filled by SetBrokenUrl; being a HashSet, it keeps each url once.
    /// </summary>
    public static HashSet<string> brokenUrls = new HashSet<string>();

	/// <summary>
	/// Size values for each instant scene, keyed like GetInstantScenesSet. Only HideComix changes
	/// the set, and Loader has a different value without the comix. LogoScene never appears here,
	/// even when ShowLogo adds it to the scene list.
	/// </summary>
	public static Dictionary<string, long> GetInstantScenesSize(BuildFlags flags)
	{
		// HideComix clear gives ten entries: Loader, the eight comix scenes and ResourceLoadStub.
		if ((flags & BuildFlags.HideComix) == 0)
		{
			return new Dictionary<string, long> {
			    { "Loader", 3565158 },
			    { "InitialComix1", 943718 },
			    { "InitialComix2", 524288 },
			    { "InitialComix3", 629145 },
			    { "InitialComix4", 1572864 },
	            { "InitialComix5", 524288 },
                { "InitialComix6", 734003 },
                { "InitialComix7", 1153433 },
                { "InitialComix8", 419430 },
                { "ResourceLoadStub",1572864 },
			};
		}
		else
		{
			return new Dictionary<string, long> {
			    { "Loader", 2726297 },
			    { "ResourceLoadStub",1572864 },
			};
		}
	}
	
	/// <summary>
	/// Index of ResourceLoadStub in the WebPlayer instant list, where it is always last. With
	/// ShowLogo and comix, LogoScene is 0, Loader 1, InitialComix1 to 8 sit at 2 to 9, and the
	/// result is 10. With no logo and HideComix, the result is 1.
	/// </summary>
	public static int GetFirstStreamedLevel(BuildFlags flags)
	{
		var instantScenes = BuildSetup.GetInstantScenesSet(flags, BuildTargetGroupDaldeRio.WebPlayer);
		for (int i =0; i < instantScenes.Count; i++)
		{
			if (instantScenes[i].Key == "ResourceLoadStub")
			{
				return i;
			}
		}
		return 0;
	}
    
    /// <summary>
    /// Copies the instant list into a pack under Pack.Instant with useFast set; the names are
    /// distinct, so Add does not throw.
    /// </summary>
    public static ScenesPack GetInstantScenesPack(BuildFlags flags, BuildTargetGroupDaldeRio platform)
    {
        ScenesPack pack = new ScenesPack(Pack.Instant, true);
        foreach (KeyValuePair<string, string> kvp in BuildSetup.GetInstantScenesSet (flags, platform)) 
		{
			pack.Add(kvp.Key, kvp.Value);
		}
		return pack;
    }

	/// <summary>
	/// The order here decides GetFirstStreamedLevel: an optional LogoScene, then Loader, the eight
	/// comix scenes unless HideComix, and ResourceLoadStub only for WebPlayer.
	/// </summary>
	public static List<KeyValuePair<string, string>> GetInstantScenesSet(BuildFlags flags, BuildTargetGroupDaldeRio platform)
    {
        var instantScenes = new List<KeyValuePair<string, string>>();
        // ShowLogo puts LogoScene first, shifting every later index by one.
        if ((flags & BuildFlags.ShowLogo) != 0)
		{
            instantScenes.Add(new KeyValuePair<string, string>("LogoScene", "Assets/Scenes/System/LogoScene/LogoScene.unity"));
		}
        instantScenes.Add(new KeyValuePair<string, string>("Loader", "Assets/Scenes/System/Loader/Loader.unity"));
		if ((flags & BuildFlags.HideComix) == 0)
		{	
			instantScenes.Add(new KeyValuePair<string, string>("InitialComix1", "Assets/Scenes/System/Loader/InitialComix1.unity"));
            instantScenes.Add(new KeyValuePair<string, string>("InitialComix2", "Assets/Scenes/System/Loader/InitialComix2.unity"));
            instantScenes.Add(new KeyValuePair<string, string>("InitialComix3", "Assets/Scenes/System/Loader/InitialComix3.unity"));
            instantScenes.Add(new KeyValuePair<string, string>("InitialComix4", "Assets/Scenes/System/Loader/InitialComix4.unity"));
            instantScenes.Add(new KeyValuePair<string, string>("InitialComix5", "Assets/Scenes/System/Loader/InitialComix5.unity"));
            instantScenes.Add(new KeyValuePair<string, string>("InitialComix6", "Assets/Scenes/System/Loader/InitialComix6.unity"));
			instantScenes.Add(new KeyValuePair<string, string>("InitialComix7", "Assets/Scenes/System/Loader/InitialComix7.unity"));
			instantScenes.Add(new KeyValuePair<string, string>("InitialComix8", "Assets/Scenes/System/Loader/InitialComix8.unity"));
		}
		if (platform == BuildTargetGroupDaldeRio.WebPlayer)
		{
        	instantScenes.Add(new KeyValuePair<string, string>("ResourceLoadStub", "Assets/Scenes/System/MainMenu/ResourceLoadStub.unity"));
		}
        return instantScenes;
    }
	
    /// <summary>
    /// An iterator, so packs are built only as the caller enumerates, and each enumeration builds
    /// fresh ones. Without Minimal or Demo it yields twelve packs; Minimal alone yields nine, and
    /// Demo adds one more in either case.
    /// </summary>
    public static IEnumerable<ScenesPack> GetCachedLevels(BuildFlags flags)
    {
        bool demo = ((flags & BuildFlags.Demo) != 0);
        bool minimal = ((flags & BuildFlags.Minimal) != 0);
	    // HideStarring only matters when the nature pack is built, that is, without Minimal.
	    bool showStarring = ((flags & BuildFlags.HideStarring) == 0);
		
	
        // The pack order is fixed: main menu, additive main menu, level01 comix, level01, level02,
        // upgrade screen, level03, then the level04 packs.
        ScenesPack main = new ScenesPack(Pack.MainMenu, true);
        main.Add("MainMenu", "Assets/Scenes/System/MainMenu/MainMenu.unity");
        main.Add("Loading", "Assets/Scenes/System/MainMenu/Loading.unity");
        yield return main;

        ScenesPack additiveMainMenu = new ScenesPack(Pack.MainMenuAdditive, true);
        additiveMainMenu.Add("MainMenuAdditive", "Assets/Scenes/System/MainMenu/MainMenuAdditive.unity");
        yield return additiveMainMenu;

        ScenesPack firstComix = new ScenesPack(Pack.level01comix, true);
        firstComix.Add("level01comix", "Assets/Scenes/Human Campaign/level01/Comix/level01comix.unity"); 
        yield return firstComix;

        ScenesPack firstLevel = new ScenesPack(Pack.level01, true);
        firstLevel.Add("level01", "Assets/Scenes/Human Campaign/level01/level01.unity");
        yield return firstLevel;

        ScenesPack secondLevel = new ScenesPack(Pack.level02, false);
        secondLevel.Add("level02", "Assets/Scenes/Human Campaign/level02/level02.unity");
        yield return secondLevel;

        ScenesPack upgradeScreen = new ScenesPack(Pack.UpgradeScreen, false);
        upgradeScreen.Add("UpgradeScreen", "Assets/Scenes/System/UpgradeScreen/UpgradeScreen.unity");
        yield return upgradeScreen;

        ScenesPack thirdLevel = new ScenesPack(Pack.level03, false);
        thirdLevel.Add("level03", "Assets/Scenes/Human Campaign/level03/level03.unity");
        yield return thirdLevel;
		
		// Minimal folds level04comix, level04, level05comix and level05 into one pack under
		// Pack.level04. It also leaves out the HumanCampaign pack and, further down, the nature
		// pack.
		if (minimal)
		{
	        ScenesPack level04andfollowing = new ScenesPack(Pack.level04, true);
	        level04andfollowing.Add("level04comix", "Assets/Scenes/Human Campaign/level04/Comix/level04comix.unity");
	        level04andfollowing.Add("level04", "Assets/Scenes/Human Campaign/level04/level04.unity");
	        level04andfollowing.Add("level05comix", "Assets/Scenes/Human Campaign/level05/Comix/level05comix.unity");
	        level04andfollowing.Add("level05", "Assets/Scenes/Human Campaign/level05/level05.unity");
	        yield return level04andfollowing;
		}
		else
		{
	        ScenesPack fourthComix = new ScenesPack(Pack.level04comix, true);
	        fourthComix.Add("level04comix", "Assets/Scenes/Human Campaign/level04/Comix/level04comix.unity");
	        yield return fourthComix;
	        
	        ScenesPack fourthLevel = new ScenesPack(Pack.level04, true);
	        fourthLevel.Add("level04", "Assets/Scenes/Human Campaign/level04/level04.unity");
	        yield return fourthLevel;
	
	        // One pack holds level05comix through the four endless levels, so every scene name in
	        // it must stay unique.
	        var campaignLevels = new ScenesPack(Pack.HumanCampaign, false);
	        campaignLevels.Add("level05comix", "Assets/Scenes/Human Campaign/level05/Comix/level05comix.unity");
	        campaignLevels.Add("level05", "Assets/Scenes/Human Campaign/level05/level05.unity");
	        campaignLevels.Add("level06", "Assets/Scenes/Human Campaign/level06/level06.unity");
	        campaignLevels.Add("level07", "Assets/Scenes/Human Campaign/level07/level07.unity");
	        campaignLevels.Add("level08", "Assets/Scenes/Human Campaign/level08/level08.unity");
	        campaignLevels.Add("level09", "Assets/Scenes/Human Campaign/level09/level09.unity");
	        campaignLevels.Add("level10", "Assets/Scenes/Human Campaign/level10/level10.unity");
	        campaignLevels.Add("level11", "Assets/Scenes/Human Campaign/level11/level11.unity");
	        campaignLevels.Add("level12", "Assets/Scenes/Human Campaign/level12/level12.unity");
	        campaignLevels.Add("level13", "Assets/Scenes/Human Campaign/level13/level13.unity");
	        campaignLevels.Add("level14", "Assets/Scenes/Human Campaign/level14/level14.unity");
	        campaignLevels.Add("level15", "Assets/Scenes/Human Campaign/level15/level15.unity");
	        campaignLevels.Add("level16", "Assets/Scenes/Human Campaign/level16/level16.unity");
	        campaignLevels.Add("level17", "Assets/Scenes/Human Campaign/level17/level17.unity");
	        campaignLevels.Add("level18", "Assets/Scenes/Human Campaign/level18/level18.unity");
	        campaignLevels.Add("level19", "Assets/Scenes/Human Campaign/level19/level19.unity");
	        campaignLevels.Add("level20", "Assets/Scenes/Human Campaign/level20/level20.unity");
	        campaignLevels.Add("level21comix", "Assets/Scenes/Human Campaign/level21/Comix/level21comix.unity");
	        campaignLevels.Add("level21", "Assets/Scenes/Human Campaign/level21/level21.unity");
	        campaignLevels.Add("level22", "Assets/Scenes/Human Campaign/level22/level22.unity");
	        campaignLevels.Add("level23", "Assets/Scenes/Human Campaign/level23/level23.unity");
	        campaignLevels.Add("level24", "Assets/Scenes/Human Campaign/level24/level24.unity");
	        campaignLevels.Add("HumanFinishComix", "Assets/Scenes/Human Campaign/level24/Comix/HumanFinishComix.unity");
	        campaignLevels.Add("FinalScreen", "Assets/Scenes/System/FinalScreen/FinalScreen.unity");
	
	        campaignLevels.Add("LevelEndless01", "Assets/Scenes/Human Campaign/LevelEndless01/LevelEndless01.unity");
	        campaignLevels.Add("LevelEndless02", "Assets/Scenes/Human Campaign/LevelEndless02/LevelEndless02.unity");
	        campaignLevels.Add("LevelEndless03", "Assets/Scenes/Human Campaign/LevelEndless03/LevelEndless03.unity");
	        campaignLevels.Add("LevelEndless04", "Assets/Scenes/Human Campaign/LevelEndless04/LevelEndless04.unity");
	        yield return campaignLevels;
		}
        
        // Yielded for every flag combination, and includes the test scenes.
        var network = new ScenesPack(Pack.Network, false);
        network.Add("LoadingVersus", "Assets/Scenes/System/MainMenu/LoadingVersus.unity");
        network.Add("AllYouNeed", "Assets/Scenes/Network/AllYouNeed.unity");
        network.Add("AllYouNeedGreen", "Assets/Scenes/Network/AllYouNeedGreen.unity");
        network.Add("AlternativeWays", "Assets/Scenes/Network/AlternativeWays.unity");
        network.Add("AppleOfDiscord", "Assets/Scenes/Network/AppleOfDiscord.unity");
        network.Add("Small", "Assets/Scenes/Network/Small.unity");
        network.Add("Large", "Assets/Scenes/Network/Large.unity");
		
        network.Add("Benchmark2", "Assets/Scenes/Test/Benchmark/Benchmark2.unity");
        network.Add("AllUnits", "Assets/Scenes/Test/AllUnits/AllUnits.unity");
        network.Add("BotWars2", "Assets/Scenes/Test/BotWars2/BotWars2.unity");
        network.Add("StabilityTest", "Assets/Scenes/Test/StabilityTest/StabilityTest.unity");
        network.Add("RamTest", "Assets/Scenes/Test/RamTest/RamTest.unity");
        yield return network;

        // Demo adds its pack after Network, whether or not Minimal is set.
        if (demo)
        {
            var demoCampaign = new ScenesPack(Pack.DemoCampaign, false);
            demoCampaign.Add("demo01", "Assets/Scenes/DemoCampaign/demo01/demo01.unity");
            demoCampaign.Add("demo02", "Assets/Scenes/DemoCampaign/demo02/demo02.unity");
            demoCampaign.Add("demo03", "Assets/Scenes/DemoCampaign/demo03/demo03.unity");
            yield return demoCampaign;
        }
		
		if (!minimal)
		{
            var natureCampaign = new ScenesPack(Pack.NatureCampaign, false);
            natureCampaign.Add("nature01comix", "Assets/Scenes/NatureCampaign/nature01/Comix/nature01comix.unity");
            natureCampaign.Add("nature01", "Assets/Scenes/NatureCampaign/nature01/nature01.unity");
            natureCampaign.Add("nature02", "Assets/Scenes/NatureCampaign/nature02/nature02.unity");
            natureCampaign.Add("nature03", "Assets/Scenes/NatureCampaign/nature03/nature03.unity");
            natureCampaign.Add("nature04", "Assets/Scenes/NatureCampaign/nature04/nature04.unity");
            natureCampaign.Add("nature05", "Assets/Scenes/NatureCampaign/nature05/nature05.unity");
            natureCampaign.Add("nature06", "Assets/Scenes/NatureCampaign/nature06/nature06.unity");
            natureCampaign.Add("nature07", "Assets/Scenes/NatureCampaign/nature07/nature07.unity");
            natureCampaign.Add("nature08", "Assets/Scenes/NatureCampaign/nature08/nature08.unity");
            natureCampaign.Add("nature09", "Assets/Scenes/NatureCampaign/nature09/nature09.unity");
            natureCampaign.Add("nature10", "Assets/Scenes/NatureCampaign/nature10/nature10.unity");
            natureCampaign.Add("nature11", "Assets/Scenes/NatureCampaign/nature11/nature11.unity");
            natureCampaign.Add("nature12", "Assets/Scenes/NatureCampaign/nature12/nature12.unity");
            natureCampaign.Add("nature13", "Assets/Scenes/NatureCampaign/nature13/nature13.unity");
            natureCampaign.Add("nature14", "Assets/Scenes/NatureCampaign/nature14/nature14.unity");
            natureCampaign.Add("nature15", "Assets/Scenes/NatureCampaign/nature15/nature15.unity");
            natureCampaign.Add("nature16", "Assets/Scenes/NatureCampaign/nature16/nature16.unity");
            natureCampaign.Add("nature17", "Assets/Scenes/NatureCampaign/nature17/nature17.unity");
            natureCampaign.Add("nature18", "Assets/Scenes/NatureCampaign/nature18/nature18.unity");
            natureCampaign.Add("nature19", "Assets/Scenes/NatureCampaign/nature19/nature19.unity");
            natureCampaign.Add("nature20", "Assets/Scenes/NatureCampaign/nature20/nature20.unity");
            natureCampaign.Add("nature21", "Assets/Scenes/NatureCampaign/nature21/nature21.unity");
            natureCampaign.Add("nature22", "Assets/Scenes/NatureCampaign/nature22/nature22.unity");
            natureCampaign.Add("nature23", "Assets/Scenes/NatureCampaign/nature23/nature23.unity");
            natureCampaign.Add("nature24", "Assets/Scenes/NatureCampaign/nature24/nature24.unity");
			if (showStarring)
			{
				natureCampaign.Add("StarringComixScene", "Assets/Scenes/System/StarringComixScene.unity");
			}
            yield return natureCampaign;
		}
    }

    /// <summary>
    /// Discards any earlier lists, runs the project settings check, then fills both lists from the
    /// project flags and the platform.
    /// </summary>
    public static void Init()
    {
        OtherPacks = new List<ScenesPack>();
        InstantScenes = new List<KeyValuePair<string, string>>();
        GlobalSetup.CheckProjectSettings();
	    // If the config is still null after the check, Init warns and returns, leaving both lists
	    // empty rather than null.
	    if (GlobalSetup.projectConfig == null)
	    {
		    Debug.LogWarning("GlobalSetup.projectConfig = null!");
		    return;
		    
	    }
        foreach (var item in BuildSetup.GetInstantScenesSet (GlobalSetup.projectConfig.Flags, GlobalSetup.Platform)) 
	    {
		    InstantScenes.Add(item);
	    }
		
        // Enumerating here runs the GetCachedLevels iterator once, so OtherPacks holds one built
        // copy of each pack in yield order.
        foreach (var pack in GetCachedLevels(GlobalSetup.projectConfig.Flags))
        {
	        OtherPacks.Add(pack);
        }
    }

    /// <summary>
    /// Logs the url on every call, even when it is already in the set.
    /// </summary>
    public static void SetBrokenUrl(string url)
    {
        Debug.Log("Broken " + url);
        brokenUrls.Add(url);
    }
}
