using System;
using System.Drawing;
using System.Text;
using cmntAndCpyrgt;

// Stamps the date and writes two comment sections on a JPEG, then prints them back.
class Program
{
    static void Main(string[] args)
    {
        using (Image image = Image.FromFile(args[0]))
        {
            UExif.SetDateTime(DateTime.Now, image);
            UExif.SetUserComment(args[1], image, "Comment");
            UExif.SetUserComment(args[2], image, "Copyright");

            Console.WriteLine("DateTime: " + Encoding.ASCII.GetString(UExif.GetPropertyItem(image, 0x132).Value).TrimEnd('\0'));
            Console.WriteLine("Comment: " + UExif.GetUserComment(image, "Comment"));
            Console.WriteLine("Copyright: " + UExif.GetUserComment(image, "Copyright"));
        }
    }
}
