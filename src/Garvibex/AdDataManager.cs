/*
 * Singleton table of SlotData rows that returns one row chosen at random, weighted by each row's
 * ItemPercent.
 */
using PelviRio;

namespace Garvibex
{
    public class AdDataManager : GameDataBase<SlotData>
    {
        private AdDataManager() { }
        private static AdDataManager m_Instance = new AdDataManager();

        /// <summary>
        /// Sums every ItemPercent, draws against that total, then adds the weights again in
        /// enumeration order until the running sum reaches the draw. With weights 10, 30 and 60, a
        /// draw of 25 passes 10 and stops at 40, giving the second row. The result is null if no
        /// running sum reaches the draw.
        /// </summary>
        public SlotData RandomOne()
        {
            SlotData ret_data = null;

            int rate = 0;
            foreach (var item in m_DataList)
            {
                SlotData tmpData = item.Value as SlotData;
                rate += tmpData.ItemPercent;
            }
            int tmpRand = MathUtility.GetIntRandom(rate);
            int sumPercent = 0;
            foreach (var item in m_DataList)
            {
                SlotData tmpData = item.Value as SlotData;
                sumPercent += tmpData.ItemPercent;
                if (tmpRand <= sumPercent)
                {
                    ret_data = tmpData;
                    break;
                }
            }
            return ret_data;
        }


        public static AdDataManager Instance { get { return m_Instance; } }
    }
}
