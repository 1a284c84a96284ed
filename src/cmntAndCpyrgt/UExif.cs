/*
 * Reads and writes EXIF metadata on System.Drawing images: the DateTime tag 0x132 and the user
 * comment tag 0x9286, whose text can hold named sections handled by UTag. A PropertyItem cannot be
 * built from nothing, so every setter first gets one through GetPropertyItem, fills its value and
 * stores it with SetPropertyItem. When the image lacks the tag, GetPropertyItem borrows the item
 * from a default picture. That picture is loaded from disk once and kept in a static field.
 * BitmapCopy makes a scaled copy of an image that keeps its resolution ratio and all its property
 * items.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace cmntAndCpyrgt
{
    public partial class UExif : IDisposable
    {
        /// <summary>
        /// Null until the first lookup of a tag that an image lacks; from then on it holds an
        /// in-memory copy of DefaultImage.jpg, so the file itself is not kept open.
        /// </summary>
        private static Image DefaultImage;

        private void fx(){}


        public static void SetDateTime(DateTime now, Image ToImage)
        {
            // With no item to be had, the method returns and leaves the image unchanged.
            PropertyItem dateTime = GetPropertyItem(ToImage, 0x132);
            if (dateTime != null){

                // EXIF dates are 19 characters in the form yyyy:MM:dd HH:mm:ss, or 20 bytes with
                // the closing null.
                IntPtr ip = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(now.ToString("yyyy:MM:dd HH:mm:ss"));

                unsafe
                {
                    sbyte* str = (sbyte*)ip.ToPointer();
                    sbyte* pValue = (sbyte*)UCompress.DllUCompressAuth.@new((uint)dateTime.Len);
                    // Narrows the UTF-16 text into the byte buffer, writing no more than
                    // dateTime.Len bytes.
                    UCompress.DllUCompressAuth.WideCharToMultiByte(0, 0, str, -1, pValue, dateTime.Len, 0, 0);

                    // The wide string is freed here, once it has been converted.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ip);

                    for (int i = 0; i < dateTime.Len; i++)
                    {
                        dateTime.Value[i] = (byte)pValue[i];
                    }
                }
                // The change only reaches the image once the item is written back; editing the
                // item alone does not change it.
                ToImage.SetPropertyItem(dateTime);
            }
        }

        public static void SetUserComment(string FromStr, Image ToImage, string Section)
        {
            string str = GetUserComment(ToImage);
            // Read, change one section, write back, so every other section of the comment is kept.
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
            // Any code other than UNICODE or ASCII, such as JIS or all nulls, is read in the
            // system default encoding.
            Encoding encoding = code == "UNICODE\0" ? Encoding.Unicode : code == "ASCII\0\0\0" ? Encoding.ASCII : Encoding.Default;
            // Trailing nulls, which pad the value, are dropped.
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
                // Len must match the new array, because a borrowed item may still carry the length
                // of a different tag.
                userComment.Len = value.Length;
                // Type 7 is the EXIF UNDEFINED type, which the user comment tag uses.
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
            float scale;
            float heightScale;
            float widthScale;

            // Fits inside newSize keeping the aspect ratio: 400x300 into 200x200 gives widthScale
            // 0.5, heightScale 0.67, scale 0.5, result 200x150.
            widthScale = (float)newSize.Width / source.Width;
            heightScale = (float)newSize.Height / source.Height;
            if (widthScale < heightScale)
            {
                scale = widthScale;
                newSize.Height = (int)(source.Height * widthScale);
            }
            else
            {
                scale = heightScale;
                newSize.Width = (int)(source.Width * heightScale);
            }

            Bitmap NewImg = new Bitmap(source, newSize);

            //解像度設定
            NewImg.SetResolution(source.HorizontalResolution * scale, source.VerticalResolution * scale);

            //PropItem設定
            foreach (int id in source.PropertyIdList)
            {
                // Copies each property item of the source onto the new bitmap.
                NewImg.SetPropertyItem(source.GetPropertyItem(id));
            }

            return NewImg;
        }
        /// <summary>
        /// Same size, so the scale is 1 and resolution is unchanged.
        /// </summary>
        public static Image BitmapCopy(Image source)
        {
            return UExif.BitmapCopy(source, source.Size);
        }

        public static PropertyItem GetPropertyItem(Image Img, int ExifID)
        {
            Image DefaultImageOld;
            PropertyItem item = null;

            try
            {
                // GDI+ throws when the image has no item with this tag, and that is the path to
                // the fallback.
                item = Img.GetPropertyItem(ExifID);
            }
            catch (Exception)
            {
                //初回のみここを実行
                if (DefaultImage == null)
                {
                    try
                    {
                        DefaultImageOld = Image.FromFile(UCommon.GetFilePath("Image", "DefaultImage.jpg"));
                        // Copying and then disposing the loaded picture releases DefaultImage.jpg,
                        // which Image.FromFile keeps open until disposal.
                        DefaultImage = UExif.BitmapCopy(DefaultImageOld);
                        if (DefaultImageOld != null)
                        {
                            DefaultImageOld.Dispose();
                        }
                    }
                    catch (Exception e2)
                    {
                        System.Windows.Forms.MessageBox.Show("DefaultImage.jpgを開くことができません" + "\r\n" + e2.ToString(), System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return null;
                    }
                }

                try
                {
                    // The default picture's own item for the tag is preferred, since its type and
                    // length already fit.
                    item = DefaultImage.GetPropertyItem(ExifID);
                }
                catch (Exception err)
                {
                    int[] ids = DefaultImage.PropertyIdList;
                    if (0 < ids.Length)
                    {
                        // As a last resort, any item will do; its value, length and type still
                        // belong to that other tag until the caller replaces them.
                        item = DefaultImage.GetPropertyItem(ids[0]);

                        //バイナリを修整するため必要
                        SetPropItemHeader(item, ExifID);
                    }

                    if (item == null)
                    {
                        System.Windows.Forms.MessageBox.Show("Exif情報の準備ができません。" + "\r\n" + err.ToString(), System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        // Null goes back to the setters, which then skip writing.
                        return null;
                    }
                }
            }
            return item;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // No finalizer work is left to do, and Dispose(bool) frees nothing.
            GC.SuppressFinalize(this);
        }

    }
}
