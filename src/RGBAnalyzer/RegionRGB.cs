/*
 * Holds target regions and gathers them in a list wrapper; each region has a processing number, a
 * start point, a diameter, and mean and standard-deviation arrays. Regions are appended in order
 * and may share a number. Removal works by list position while lookup works by processing number,
 * so the two are not interchangeable. The mean and deviation arrays are stored as the references
 * passed in.
 */
using System.Collections.Generic;

namespace RGBAnalyzer
{
    class RegionRGB
    {
        /// <summary>
        /// 対象領域クラス
        /// </summary>
        private short num;      //処理NO
        private short xpos;     //始点位置X
        private short ypos;     //始点位置Y
        private short dia;      //領域径
        private int[] mean;       //平均
        private double[] stdev;    //標準偏差

        //RGB全てで要素を与えて対象領域を生成
        public RegionRGB(short num, short xpos, short ypos, short dia, int[] mean, double[] stdev)
        {
            this.num = num;
            this.xpos = xpos;
            this.ypos = ypos;
            this.dia = dia;
            this.mean = mean;
            this.stdev = stdev;
        }

        /// <summary>
        /// Leaves every field at its default, so Mean and StDev stay null until assigned.
        /// </summary>
        public RegionRGB()
        {
        }

        public short No
        {
            get { return num; }
            set { num = value; }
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
        public short Dia
        {
            get { return dia; }
            set { dia = value; }
        }
        public int[] Mean
        {
            get { return mean; }
            set { mean = value; }

        }
        public double[] StDev
        {
            get { return stdev; }
            set { stdev = value; }
        }

    }
    /// <summary>
    /// 対象領域リストクラス
    /// </summary>
    class LsRegionRGB
    {
        private List<RegionRGB> regions = null;

        public LsRegionRGB()
        {
            regions = new List<RegionRGB>();
        }
        /// <summary>
        /// クリアする
        /// </summary>
        public void Clear()
        {
            regions.Clear();
        }
        /// <summary>
        /// 要素を追加する
        /// </summary>
        public void Add(RegionRGB region)
        {
            regions.Add(region);
        }
        /// <summary>
        /// 要素を追加する
        /// </summary>
        public void Add(short num, short xpos, short ypos, short dia, int[] mean, double[] stdev)
        {

            RegionRGB newregion = new RegionRGB(num, xpos, ypos, dia, mean, stdev);
            regions.Add(newregion);
        }
        public void Remove(short index)
        {

            // Index is a position in the list, not a processing number. An index outside
            // 0..Count-1 makes List.RemoveAt throw ArgumentOutOfRangeException, and the regions
            // after a removed one shift down by one.
            regions.RemoveAt(index);
        }

        /// <summary>
        /// 処理NOを指定して要素を取得する
        /// </summary>
        public List<RegionRGB> Select(short num)
        {
            //結果リスト
            List<RegionRGB> matches = new List<RegionRGB>();
            // Checks every region, so all regions sharing the number come back in insertion order;
            // when none match, the result is an empty list.
            foreach (RegionRGB region in this.regions)
            {
                //処理NOが一致
                if (region.No == num)
                {
                    matches.Add(region);
                }
            }
            return matches;
        }
        public List<RegionRGB> Regions
        {
            // Exposes the internal list, so outside edits change this collection directly.
            get { return regions; }
        }

    }
}
