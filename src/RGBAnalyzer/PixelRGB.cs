/*
 * Keeps pixels as records of a short X,Y position and a color byte array, and collects them in a
 * list wrapper that can append records and look them up by position. Records are stored in
 * insertion order with no duplicate check, so several may share one position. The color array is
 * kept by reference, so later changes the caller makes to it show through the record.
 */
using System.Collections.Generic;

namespace RGBAnalyzer
{
    class PixelRGB             //処理単位
    {
        private short xpos;
        private short ypos;
        private byte[] rgb = null;   //色情報
        //コンストラクタ
        public PixelRGB(short xpos, short ypos, byte[] rgb)
        {
            this.xpos = xpos;
            this.ypos = ypos;
            this.rgb = rgb;
        }
        public PixelRGB()
        {
        }

        public short X
        {
            get { return xpos; }
            set { xpos = value; }
        }
        public short Y
        {
            get { return ypos; }
            set { ypos = value; }
        }
        public byte[] RGB
        {
            get { return rgb; }
            set { rgb = value; }
        }
    }
    /// <summary>
    /// ピクセル情報リストクラス
    /// </summary>
    class LsPixelRGB
    {
        private List<PixelRGB> pixels = null;

        public LsPixelRGB()
        {
            pixels = new List<PixelRGB>();
        }
        /// <summary>
        /// クリアする
        /// </summary>
        public void Clear()
        {
            pixels.Clear();
        }
        /// <summary>
        /// 要素を追加する
        /// </summary>
        public void Add(PixelRGB pixel)
        {
            pixels.Add(pixel);
        }
        /// <summary>
        /// 要素を追加する
        /// </summary>
        public void Add(short xpos, short ypos, byte[] rgb)
        {

            PixelRGB newpixel = new PixelRGB(xpos, ypos, rgb);
            pixels.Add(newpixel);
        }

        /// <summary>
        /// XY座標を指定して要素を取得する
        /// </summary>
        public List<PixelRGB> Select(short xpos, short ypos)
        {
            //結果リスト
            List<PixelRGB> matches = new List<PixelRGB>();
            // Linear scan over every stored pixel: all records at the position come back in
            // insertion order, and an empty list (never null) comes back when none match.
            foreach (PixelRGB pixel in this.pixels)
            {
                //XY座標が一致
                if (pixel.X == xpos && pixel.Y == ypos)
                {
                    matches.Add(pixel);
                }
            }
            return matches;
        }
        public List<PixelRGB> Pixels
        {
            // Returns the internal list itself, so changes made through it alter this collection.
            get { return pixels; }
        }
    }
}
