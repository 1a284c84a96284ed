/*
 * Exercises small helpers: UTag reading and writing of elements, the UCryp round trip, UCommon
 * paths beside the executable, the index-based UFlag, and selection in the pixel and region lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using cmntAndCpyrgt;
using RGBAnalyzer;
using Xunit;

public class UtilityTests
{
    [Fact]
    public void UTagReadsReplacesAndListsElements()
    {
        Assert.Equal("xy", UTag.GetValue("<a>xy</a>", "a", false));
        // Passing true returns the element with its tags; a missing element gives an empty string,
        // not null.
        Assert.Equal("<a>xy</a>", UTag.GetValue("<a>xy</a>", "a", true));
        Assert.Equal("", UTag.GetValue("<a>xy</a>", "b", false));

        string text = UTag.SetValue(UTag.SetValue("", "a", "1"), "b", "2");
        text = UTag.SetValue(text, "a", "3");

        Assert.Equal("3", UTag.GetValue(text, "a", false));
        Assert.Equal("2", UTag.GetValue(text, "b", false));
        // "a" was set again after "b" yet is listed last, so replacing an element moves it after
        // the others.
        Assert.Equal(new List<string> { "b", "a" }, UTag.GetList(text));
    }

    [Fact]
    public void UCrypDecryptsWhatItEncrypts()
    {
        string hex = UCryp.Encrypt("pass word");

        Assert.NotEqual("pass word", hex);
        Assert.Equal("pass word", UCryp.Decrypt(hex));
        Assert.Equal("", UCryp.Decrypt("00"));
    }

    [Fact]
    public void UCommonPathsStandBesideTheExecutable()
    {
        string folder = Path.GetDirectoryName(Application.ExecutablePath);

        Assert.Equal(Path.Combine(folder, "Image"), UCommon.GetFolderPath("Image"));
        Assert.Equal(Application.ExecutablePath, UCommon.GetFilePath("", Path.GetFileName(Application.ExecutablePath)));
    }

    [Fact]
    public void UFlagSetsAndResetsByIndex()
    {
        // The instance is discarded; Set, Get and Reset are static, so this call matters only for
        // what it prepares for them.
        new UFlag(3);
        UFlag.Set(1);

        Assert.True(UFlag.Get(1));
        Assert.False(UFlag.Get(0));
        UFlag.Reset(1);
        Assert.False(UFlag.Get(1));
    }

    [Fact]
    public void LsPixelRGBSelectsEveryPixelAtAPoint()
    {
        var pixels = new LsPixelRGB();
        pixels.Add(1, 2, new byte[] { 1, 2, 3 });
        // Two pixels at the same point are both kept, so Select returns both of them.
        pixels.Add(1, 2, new byte[] { 4, 5, 6 });
        pixels.Add(1, 3, new byte[] { 7, 8, 9 });

        Assert.Equal(2, pixels.Select(1, 2).Count);
        Assert.Empty(pixels.Select(3, 3));
    }

    [Fact]
    public void LsRegionRGBSelectsByNumberAndRemovesByIndex()
    {
        var regions = new LsRegionRGB();
        regions.Add(5, 0, 0, 3, new int[3], new double[3]);
        regions.Add(7, 1, 1, 3, new int[3], new double[3]);
        regions.Add(5, 2, 2, 3, new int[3], new double[3]);

        Assert.Equal(2, regions.Select(5).Count);
        // Remove takes a list index: index 1 is the entry numbered 7, so number 5 keeps both of
        // its matches.
        regions.Remove(1);
        Assert.Equal(2, regions.Select(5).Count);
        Assert.Empty(regions.Select(7));
    }
}
