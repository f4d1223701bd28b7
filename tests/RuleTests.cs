/*
 * Checks how the device language picks a locale code, how labels are translated and sized per
 * locale, that the power-up tip is translated, and that saved progress survives a restart through
 * the prefs file. Each test drives the game through Play and reads results back from labels,
 * components or ApplicationModel statics.
 */
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Some cases map specially: an empty name, the invariant culture, falls back to en; zh-CN and
    /// zh-TW keep their region; he-IL and id-ID map to iw and in.
    /// </summary>
    [Theory]
    [InlineData("en-US", "en")]
    [InlineData("", "en")]
    [InlineData("pt-BR", "pt")]
    [InlineData("zh-CN", "zh-cn")]
    [InlineData("zh-TW", "zh-tw")]
    [InlineData("he-IL", "iw")]
    [InlineData("id-ID", "in")]
    [InlineData("sw-KE", "rn")]
    public void LocaleCodeFollowsTheDeviceLanguage(string culture, string code)
    {
        // The old culture is kept and put back in finally, so a failed assertion cannot leave the
        // changed culture for later tests.
        var was = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            Assert.Equal(code, LanguageHelper.GetLocaleCodeSystemLanguage());
        }
        finally
        {
            CultureInfo.CurrentUICulture = was;
        }
    }

    /// <summary>
    /// Each row gives the expected StartLabel text, size and spacing, then the Title size and
    /// spacing. For en the label stays at 32 while the title grows to 36; for zh-cn both are 36
    /// with no spacing.
    /// </summary>
    [Theory]
    [InlineData("en", "Start", 32, 0, 36, 0)]
    [InlineData("pt", "开始游戏", 32, -0.5f, 32, -0.5f)]
    [InlineData("zh-cn", "开始游戏", 36, 0, 36, 0)]
    public void LabelsAreTranslatedAndResizedPerLocale(string locale, string text, float size, float spacing, float resized, float resizedSpacing)
    {
        Play.Launch(5, locale: locale);
        var label = Play.Find("StartLabel").GetComponent<TextMeshProUGUI>();
        var title = Play.Find("Title").GetComponent<TextMeshProUGUI>();
        Assert.Equal(text, label.text);
        Assert.Equal(size, label.fontSize);
        Assert.Equal(spacing, label.characterSpacing);
        Assert.Equal(resized, title.fontSize);
        Assert.Equal(resizedSpacing, title.characterSpacing);
    }

    [Fact]
    public void PowerUpDescriptionsAreTranslatedInChinese()
    {
        Play.Game(5, locale: "zh-cn");
        Play.Do("click PlayManager showDangeTip");
        Assert.Equal("粉碎锤", Play.Label("TipName"));
        Assert.Equal("粉碎锤能帮助你", Play.Label("TipHelp"));
        Assert.Equal("将大块方块击碎成小方块", Play.Label("TipDesp"));
    }

    [Fact]
    public void SavedStateIsReadBackByTheNextLaunch()
    {
        Play.Launch(5);
        ApplicationModel.Diamond = 12;
        ApplicationModel.BestScore = 345;
        ApplicationModel.Sound = false;
        ApplicationModel.Music = false;
        ApplicationModel.RemoveAd = true;
        ApplicationModel.FirstBigMoveCnt = 4;
        ApplicationModel.SecondBigMoveCnt = 5;
        ApplicationModel.ThirdBigMoveCnt = 6;
        ApplicationModel.ExpStaged = 2;
        ApplicationModel.ExpNotStaged = 1;
        ApplicationModel.dangeTipShowed = true;
        // nextRank moves the rank from 1 to 2 before saving, which the reload reads back as the
        // Rank label 2.
        ApplicationModel.nextRank();
        ApplicationModel.SavePrefab();
        var saved = File.ReadAllText(Play.PrefsFile);

        // With the file gone, the load must yield defaults: no diamonds, sound and music on, rank
        // 1. This proves that the values set above come back only through the file.
        File.Delete(Play.PrefsFile);
        EngineLoop.Start();
        ApplicationModel.LoadPrefab();
        Assert.Equal(0, ApplicationModel.Diamond);
        Assert.True(ApplicationModel.Sound && ApplicationModel.Music);
        Assert.Equal(1, ApplicationModel.CurrentRankInfo.rank);

        File.WriteAllText(Play.PrefsFile, saved);
        EngineLoop.Start();
        ApplicationModel.LoadPrefab();
        Program.Launch();
        Assert.Equal("12", Play.Label("Diamond"));
        Assert.Equal("2", Play.Label("Rank"));
        Assert.Equal(345, ApplicationModel.BestScore);
        Assert.Equal(5, ApplicationModel.StartTimes);
        Assert.False(ApplicationModel.Sound || ApplicationModel.Music);
        Assert.True(ApplicationModel.Learned && ApplicationModel.RemoveAd && ApplicationModel.dangeTipShowed);
        Assert.Equal((4, 5, 6), (ApplicationModel.FirstBigMoveCnt, ApplicationModel.SecondBigMoveCnt, ApplicationModel.ThirdBigMoveCnt));
        Assert.Equal((2, 1), (ApplicationModel.ExpStaged, ApplicationModel.ExpNotStaged));
    }
}
