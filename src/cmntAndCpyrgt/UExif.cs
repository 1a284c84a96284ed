using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace cmntAndCpyrgt
{
    public partial class UExif : IDisposable
    {
        private static Image DefaultImage;

        private void fx(){}


        public static void SetDateTime(DateTime now, Image ToImage)
        {
            // Only a tag already present on the image or borrowed from the default picture is
            // updated; nothing is written when none can be had.
            PropertyItem dateTimeOriginal = GetPropertyItem(ToImage, 0x132);
            if (dateTimeOriginal != null){

                // The format gives 19 characters; with the terminator that is 20 bytes.
                IntPtr ip = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(now.ToString("yyyy:MM:dd HH:mm:ss"));

                unsafe
                {
                    sbyte* str = (sbyte*)ip.ToPointer();
                    // The buffer is sized to the existing item's Len, so the tag keeps its length
                    // and the conversion writes at most Len bytes from the null-terminated string.
                    sbyte* pValue = (sbyte*)UCompress.DllUCompressAuth.@new((uint)dateTimeOriginal.Len);
                    UCompress.DllUCompressAuth.WideCharToMultiByte(0, 0, str, -1, pValue, dateTimeOriginal.Len, 0, 0);

                    // Freed once converted, since only pValue is read after this.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ip);

                    for (int i = 0; i < dateTimeOriginal.Len; i++)
                    {
                        byte b1 = (byte)pValue[i];
                        dateTimeOriginal.Value[i] = b1;
                    }
                }
                ToImage.SetPropertyItem(dateTimeOriginal);
            }
        }

        public static void SetUserComment(string FromStr, Image ToImage, string Section)
        {
            // Reads the whole comment, replaces one section and writes it back, so other sections
            // are kept.
            string str = GetUserComment(ToImage);
            str = UTag.SetValue(str, Section, FromStr);

            SetUserComment(str, ToImage);
        }

        public static string GetUserComment(Image FromImage, string Section)
        {
            return UTag.GetValue(GetUserComment(FromImage), Section, false);
        }

        /// <summary>
        /// The whole user comment (tag 0x9286): an 8-byte character code, then the text. "" when
        /// no item can be had.
        /// </summary>
        public static string GetUserComment(Image FromImage)
        {
            PropertyItem userComment = GetPropertyItem(FromImage, 0x9286);
            if (userComment == null || userComment.Value.Length < 8)
            {
                return "";
            }
            string code = Encoding.ASCII.GetString(userComment.Value, 0, 8);
            Encoding encoding = code == "UNICODE\0" ? Encoding.Unicode : code == "ASCII\0\0\0" ? Encoding.ASCII : Encoding.Default;
            return encoding.GetString(userComment.Value, 8, userComment.Value.Length - 8).TrimEnd('\0');
        }

        /// <summary>
        /// Writes FromStr as the whole user comment, in UTF-16 behind the "UNICODE\0" code; nothing
        /// is written when no item can be had, as in SetDateTime.
        /// </summary>
        public static void SetUserComment(string FromStr, Image ToImage)
        {
            PropertyItem userComment = GetPropertyItem(ToImage, 0x9286);
            if (userComment != null)
            {
                byte[] text = Encoding.Unicode.GetBytes(FromStr);
                byte[] value = new byte[8 + text.Length];
                Encoding.ASCII.GetBytes("UNICODE\0").CopyTo(value, 0);
                text.CopyTo(value, 8);
                userComment.Value = value;
                userComment.Len = value.Length;
                userComment.Type = 7;
                ToImage.SetPropertyItem(userComment);
            }
        }

        /// <summary>
        /// Retags an item borrowed from the default picture as ExifID, so that it is filed under
        /// that tag.
        /// </summary>
        private static void SetPropItemHeader(PropertyItem Item, int ExifID)
        {
            Item.Id = ExifID;
        }
        public static Image BitmapCopy(Image source, Size newSize)
        {
            int i;
            float b;
            float DH;
            float DW;

            int[] ids;
            PropertyItem item;
            int id;

            // Fits inside newSize keeping the aspect ratio: 400x300 into 200x200 gives DW 0.5, DH
            // 0.67, b 0.5, result 200x150.
            DW = (float)newSize.Width / (float)source.Width;
            DH = (float)newSize.Height / (float)source.Height;
            if (DW < DH)
            {
                b = DW;
                newSize.Height = (int)(source.Height * DW);
            }
            else
            {
                b = DH;
                newSize.Width = (int)(source.Width * DH);
            }

            Bitmap NewImg = new Bitmap(source, newSize);

            //解像度設定
            NewImg.SetResolution(source.HorizontalResolution * b, source.VerticalResolution * b);

            //PropItem設定
            ids = source.PropertyIdList;
            foreach (int propId in ids)
            {
                id = propId;
                item = source.GetPropertyItem(id);
                NewImg.SetPropertyItem(item);
            }

            return NewImg;
        }
        /// <summary>
        /// Same size, so b is 1 and resolution is unchanged.
        /// </summary>
        public static Image BitmapCopy(Image source)
        {
            Size t = source.Size;
            Size t2 = source.Size;
            Size newSize = new Size((int)Math.Round((double)t2.Width), (int)Math.Round((double)t.Height));
            return UExif.BitmapCopy(source, newSize);
        }

        public static PropertyItem GetPropertyItem(Image Img, int ExifID)
        {
            Image DefaultImageOld;
            PropertyItem check = null;

            DefaultImageOld = null;

            int[] cnt;
            Exception eImg;
            Exception eDefImg = null;
            try
            {
                // GetPropertyItem throws when the tag is absent, so the fallback lives in the
                // catch.
                check = Img.GetPropertyItem(ExifID);
            }
            catch (Exception)
            {
                //初回のみここを実行
                if (DefaultImage == null)
                {
                    try
                    {
                        DefaultImageOld = Image.FromFile(UCommon.GetFilePath("Image", "DefaultImage.jpg"));
                        // The copy lets the file-backed image be disposed and its file released.
                        DefaultImage = UExif.BitmapCopy(DefaultImageOld);
                        if (DefaultImageOld != null)
                        {
                            DefaultImageOld.Dispose();
                        }
                    }
                    catch (Exception e2)
                    {
                        eDefImg = e2;
                        System.Windows.Forms.MessageBox.Show("DefaultImage.jpgを開くことができません" + "\r\n" + eDefImg.ToString(), System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        // DefaultImage stays null, so the next call tries loading again.
                        return null;
                    }
                }

                try
                {
                    check = DefaultImage.GetPropertyItem(ExifID);
                }
                catch (Exception err)
                {
                    eImg = err;
                    cnt = DefaultImage.PropertyIdList;
                    if (0 < cnt.Length)
                    {
                        // Borrows the first item and retags it as ExifID when the default picture
                        // lacks that tag too.
                        int id = cnt[0];
                        check = DefaultImage.GetPropertyItem(id);

                        //バイナリを修整するため必要
                        SetPropItemHeader(check, ExifID);
                    }

                    // Reached with null when the default picture has no items at all.
                    if (check == null)
                    {
                        System.Windows.Forms.MessageBox.Show("Exif情報の準備ができません。" + "\r\n" + eImg.ToString(), System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return null;
                    }
                }
            }
            return check;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
