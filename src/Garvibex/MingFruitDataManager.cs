/*
 * Singleton table of MingFruitData that draws a random item id for a given reward time.
 */
using PelviRio;

namespace Garvibex
{
    public class MingFruitDataManager : GameDataBase<MingFruitData>
    {
        private MingFruitDataManager() { }
        private static MingFruitDataManager m_Instance = new MingFruitDataManager();

        public int RandomOne(int gettime)
        {
            // Returns 0 when no row matches gettime, or when no running sum reaches the draw.
            int itemid = 0;
            int sumpercent = 0;
            // Only rows whose GetRewardTime equals gettime add to the total, so other rows carry
            // no weight.
            foreach (var item in m_DataList)
            {
                var fruitdata = item.Value as MingFruitData;
                if (gettime == fruitdata.GetRewardTime)
                {
                    sumpercent += fruitdata.Percent;
                }
                
            }

            // Float draw between 0 and the total. With weights 20 and 80, a draw of 35.5 passes 20
            // and stops at 100, giving the second item.
            var rand = MathUtility.GetFloatRandom(0, sumpercent);
            float temppercent = 0f;
            foreach (var item in m_DataList)
            {
                var fruitdata = item.Value as MingFruitData;
                if (gettime == fruitdata.GetRewardTime)
                {
                    temppercent += fruitdata.Percent;
                    if (rand <= temppercent)
                    {
                        itemid = fruitdata.ItemId;
                        break;
                    }
                }
            }
            return itemid;
        }


        public static MingFruitDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
