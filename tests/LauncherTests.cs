/*
 * Two checks on shared helpers. Picking a launcher category darkens its button to half red,
 * lightens the rest, and keeps that choice through a reload. A plan price is formatted with
 * thousands separators, converted to Persian digits and reversed.
 */
using System.Globalization;
using AllSamplesLauncher;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static System.Collections.Fa;

public class LauncherTests
{
    /// <summary>
    /// Reads the tint of the named button's target graphic.
    /// </summary>
    static Color ColorOf(string name) => Host.Find(name).GetComponent<Button>().targetGraphic.color;

    [Fact]
    public void ChosenCategoryStaysDarkenedOnceAcrossAReload()
    {
        // Standard error is discarded so the launcher's log output stays out of the run.
        System.Console.SetError(System.IO.TextWriter.Null);
        Host.Start(Scenes.LauncherBuild);
        Assert.Equal(0.5f, ColorOf("Basic").r);
        Host.Run("tap Scenes");
        Assert.Equal(1f, ColorOf("Basic").r);
        Assert.Equal(0.5f, ColorOf("Scenes").r);

        // Reloads the launcher scene. The chosen category stays darkened, and no sample is loaded.
        Host.Run("tap AllSamplesLauncher#2");
        Assert.Equal(0.5f, ColorOf("Scenes").r);
        Assert.Equal(1f, ColorOf("Basic").r);
        Assert.Null(Host.Find("Tracking"));
        Assert.Null(Host.Find("ImageTracking"));
    }

    [Fact]
    public void PlanPriceReadsInPersianDigitsReversed()
    {
        // 1500000 formats to "1,500,000", then becomes Persian digits, then is reversed.
        string price = GameManager.Reverse(faConvert(1500000.ToString("#,#", CultureInfo.InvariantCulture)));
        Assert.Equal("۰۰۰,۰۰۵,۱", price);
    }
}
