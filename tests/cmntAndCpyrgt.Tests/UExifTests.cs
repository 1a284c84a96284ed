/*
 * Tests UExif on the shipped default JPEG and on an in-memory bitmap. It checks the date tag that
 * SetDateTime writes, comment sections that are replaced one at a time and read back (including
 * non-ASCII text and an ASCII-coded value), and BitmapCopy's scaling.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using cmntAndCpyrgt;
using Xunit;

public class UExifTests
{
    // The shipped default picture, as the library's output copies it beside the tests.
    private static Image LoadDefaultImage()
    {
        return Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image", "DefaultImage.jpg"));
    }

    [Fact]
    public void SetDateTimeStampsTheDateTag()
    {
        using (Image image = LoadDefaultImage())
        {
            UExif.SetDateTime(new DateTime(2026, 12, 13, 14, 15, 16), image);

            // The date is stored as yyyy:MM:dd HH:mm:ss in ASCII with a closing NUL, which is 20
            // bytes here.
            Assert.Equal("2026:12:13 14:15:16\0", Encoding.ASCII.GetString(UExif.GetPropertyItem(image, 0x132).Value));
        }
    }

    [Fact]
    public void UserCommentSectionsAreReplacedOneByOne()
    {
        using (Image image = LoadDefaultImage())
        {
            UExif.SetUserComment("first", image, "Comment");
            UExif.SetUserComment("(c) someone", image, "Copyright");
            UExif.SetUserComment("second", image, "Comment");

            Assert.Equal("second", UExif.GetUserComment(image, "Comment"));
            Assert.Equal("(c) someone", UExif.GetUserComment(image, "Copyright"));
            Assert.Equal("", UExif.GetUserComment(image, "Title"));

            UExif.SetUserComment("夕焼けの写真", image, "Comment");
            Assert.Equal("夕焼けの写真", UExif.GetUserComment(image, "Comment"));

            // A comment coded as ASCII by another writer reads back too.
            var item = UExif.GetPropertyItem(image, 0x9286);
            // "ASCII" padded with NULs to eight bytes heads the value, followed by the section
            // markup that GetUserComment parses; Len must then state the new length.
            item.Value = Encoding.ASCII.GetBytes("ASCII\0\0\0<Comment>plain</Comment>\0");
            item.Len = item.Value.Length;
            image.SetPropertyItem(item);
            Assert.Equal("plain", UExif.GetUserComment(image, "Comment"));
        }
    }

    [Fact]
    public void BitmapCopyFitsInsideTheSizeKeepingTheAspectRatio()
    {
        using (var source = new Bitmap(400, 300))
        {
            source.SetResolution(96, 96);

            // Fitting 400x300 into 200x200 scales by min(200/400, 200/300) = 0.5, giving 200x150,
            // and the resolution scales from 96 to 48, so the printed width stays 400/96 = 200/48
            // inches.
            Image half = UExif.BitmapCopy(source, new Size(200, 200));
            Assert.Equal(new Size(200, 150), half.Size);
            Assert.Equal(48, half.HorizontalResolution);
            Assert.Equal(48, half.VerticalResolution);

            Image same = UExif.BitmapCopy(source);
            Assert.Equal(new Size(400, 300), same.Size);
            Assert.Equal(96, same.HorizontalResolution);
        }
    }
}
