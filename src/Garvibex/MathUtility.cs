/*
 * Static helpers for battle damage, randomness, interpolation and unit conversion. GetSkillDamage
 * walks a list of operation rows: it turns each token into a number with GetStrValue and combines
 * numbers with GetParmaOperValue. The random helpers rely on Unity's integer Random.Range, which
 * excludes its upper bound. GetMultiFloatPercentRandom draws through GetPercentListRandom, which
 * in turn uses GetIntRandom. The other methods stand alone, and no instance state is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PelviRio;
using Garvibex.Battle;
namespace Garvibex
{
    public class MathUtility
    {
        public MathUtility() { }

        /// <summary>
        /// 按照技能的Json 数据去计算此次技能的伤害值
        /// 从外向里计算
        /// </summary>
        /// <returns>The skill damage.</returns>
        /// <param name="damageOperation">Damage operation.</param>
        /// <param name="arg">Damage operation arguments.</param>
        public static int GetSkillDamage(List<List<string>> damageOperation, DamageOperationArg arg)
        {
            // Rows are applied in order, and a row's length picks the rule. Three items compute
            // first-operator-second from scratch and overwrite the running damage. Two items apply
            // the operator to the running damage and the operand. One item sets the damage to that
            // value, and any other length is skipped. With AtkerCurrenAtk 100, the rows
            // ["AtkerAtk","1.5","*"] then ["10","+"] give 150 and then 160. The float is rounded
            // up at the end, so 150.2 returns 151.
            float damage = 0;
            for (int i = 0; i < damageOperation.Count; i++)
            {
                List<string> one = damageOperation[i];
                int count = one.Count;
                if (count == 3)
                {
                    float first = GetStrValue(one[0], arg);
                    float second = GetStrValue(one[1], arg);
                    damage = GetParmaOperValue(first, second, one[2]);

                }
                else if (count == 2)
                {
                    float second = GetStrValue(one[0], arg);
                    damage = GetParmaOperValue(damage, second, one[1]);

                }
                else if (count == 1)
                {
                    damage = GetStrValue(one[0], arg);

                }
            }
            //向上取整
            return Mathf.CeilToInt(damage);
        }

        /// <summary>
        /// 获得对应字符串的值，比如字符串为A 返回所有者攻击值， B 返回被攻击者攻击力等
        /// </summary>
        /// <param name="aStr">A string.</param>
        /// <param name="arg">Damage operation arguments.</param>
        private static float GetStrValue(string aStr, DamageOperationArg arg)
        {
            float value = 0;
            // A blank or whitespace-only token yields 0. The three named tokens read fields of
            // arg. Anything else is parsed with the invariant culture, so the decimal separator is
            // a dot. A token that fails to parse is logged as a warning and counts as 0.
            if (!string.IsNullOrEmpty(aStr.Trim()))
            {
                if (aStr == "AtkerAtk")
                {
                    value = arg.AtkerCurrenAtk;
                }
                else if (aStr == "HiterAtk")
                {
                    value = arg.HiterCurrentAtk;
                }
                else if (aStr == "SkillDamage")
                {
                    value = arg.CurrentSkillDamage;
                }
                else
                {
                    try
                    {
                        value = float.Parse(aStr, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        GameDebug.LogWarning("a skilldamage parma is error! str =" + aStr + ex.ToString());
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// 获得a，b 和运算符 计算出来之后的得到的值
        /// </summary>
        /// <param name="a">a</param>
        /// <param name="b">b</param>
        /// <param name="operatorstr">运算符</param>
        private static float GetParmaOperValue(float a, float b, string operatorstr)
        {
            float result = 0;
            // Only *, +, / and - are recognised, and any other operator string gives 0, which then
            // replaces the running damage in GetSkillDamage. Division follows float rules, so a
            // zero divisor gives infinity or NaN instead of throwing.
            if (operatorstr == "*")
            {
                result = a * b;
            }
            else if (operatorstr == "+")
            {

                result = a + b;
            }
            else if (operatorstr == "/")
            {

                result = a / b;
            }
            else if (operatorstr == "-")
            {

                result = a - b;
            }
            return result;
        }

        //the count of rand team
        //max numbers
        //return rand number index     
        public static List<int> GetMultiRandom(int Count, int Max, int Min = 0)
        {
            //integer array  
            List<int> intArr = new List<int>();

            // Returns up to Count distinct values from Min to Max inclusive, sorted ascending.
            // Count is capped at the number of candidates, so asking for 10 from 0..4 returns all
            // five, and Min above Max gives an empty list.
            List<int> allNum = new List<int>();

            for (int i = Min; i <= Max; i++)
            {
                allNum.Add(i);
            }

            int num = Count > allNum.Count ? allNum.Count : Count;

            while (intArr.Count < num)
            {

                // Each draw only covers indices from intArr.Count to the end. The Swap with slot
                // intArr.Count - 1 exchanges the picked entry with the front slot that later draws
                // skip. With Min 0, Max 4 and Count 2, the first draw spans indices 0..4 and the
                // second spans 1..4.
                int n = UnityEngine.Random.Range(intArr.Count, allNum.Count);
                intArr.Add(allNum[n]);

                ListExtension.Swap(allNum, intArr.Count - 1, n);

            }

            intArr.Sort();

            return intArr;
        }

        /// <summary>
        /// Returns Min up to Max - 1, because Unity's integer Range excludes Max, so
        /// GetIntRandom(5) gives 0..4.
        /// </summary>
        public static int GetIntRandom(int Max, int Min = 0)
        {
            return UnityEngine.Random.Range(Min, Max);
        }

        /// <summary>
        /// Percent 100 or more always succeeds and 0 or less always fails, in both cases without
        /// drawing. Otherwise a draw of 1..100 succeeds when it is at most Percent, so 30 succeeds
        /// on 30 of the 100 values.
        /// </summary>
        public static bool IsRandomSuccess(int Percent)
        {
            bool result = false;

            if (Percent >= 100)
            {
                result = true;
            }
            else if (Percent > 0)
            {
                int retPercent = UnityEngine.Random.Range(1, 101);

                // rand success
                if (retPercent <= Percent)
                {
                    result = true;
                }
            }
            return result;
        }


        //suport float random
        public static float GetFloatRandom(int Xdigit, int Max, int Min = 0)
        {
            // Both bounds are scaled by 10 to the power Xdigit, an integer is drawn and the result
            // is scaled back, which gives Xdigit decimal places with Max excluded. With Xdigit 2,
            // Min 1 and Max 3, Range(100, 300) yields 100..299, returned as 1.00..2.99.
            float ret = Min;
            int maxi = Max;
            int mini = Min;
            int lessone = 1;
            for (int i = 0; i < Xdigit; i++)
            {
                maxi *= 10;
                mini *= 10;
                lessone *= 10;
            }
            int iret = UnityEngine.Random.Range(mini, maxi);
            ret = (float)iret / (float)lessone;
            return ret;
        }

        //percent is list<float>,0~~1
        //count to random%
        //getvalue of float to int*100,
        //return int list
        public static List<int> GetMultiFloatPercentRandom(List<float> percent, int count)
        {
            //integer array  
            List<int> intArr = new List<int>();
            // Each weight is percent*100 truncated to an int, so 0.255 becomes 25. indexs keeps
            // each weight's original position, so removals don't lose it.
            List<int> nums = new List<int>();
            List<int> indexs = new List<int>();

            for (int i = 0; i < percent.Count; i++)
            {
                nums.Add((int)(percent[i] * 100));
                indexs.Add(i);
            }
            // Picks min(count, percent.Count) distinct indices. Each round draws one index by
            // weight from the remaining entries and removes it from both lists. The result is
            // sorted ascending, not kept in draw order.
            int num = percent.Count < count ? percent.Count : count;
            while (intArr.Count < num)
            {
                int index = GetPercentListRandom(nums);
                intArr.Add(indexs[index]);
                indexs.RemoveAt(index);
                nums.RemoveAt(index);
            }
            intArr.Sort();
            return intArr;
        }

        public static int GetPercentListRandom(List<int> percent)
        {
            int ret = 0;
            // The draw runs from 1 to total, and the first index whose running sum reaches it
            // wins. With weights [20, 50, 30] and a draw of 65, the sums pass 20 and then 70, so
            // index 1 is returned. If no sum reaches the draw, as when every weight is 0, index 0
            // is returned.
            int total = 0;
            for (int i = 0; i < percent.Count; i++)
            {
                total += percent[i];
            }
            int iret = GetIntRandom(total + 1, 1);
            int total2 = 0;
            for (int i = 0; i < percent.Count; i++)
            {
                total2 += percent[i];
                if (iret <= total2)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Mathf.Lerp clamps t to 0..1, so each component stays between from and to. The vector and
        /// colour helpers here apply it per component.
        /// </summary>
        public static Vector3 LerpVector3(Vector3 from, Vector3 to, float t)
        {
            float x = Mathf.Lerp(from.x, to.x, t);
            float y = Mathf.Lerp(from.y, to.y, t);
            float z = Mathf.Lerp(from.z, to.z, t);
            return new Vector3(x, y, z);
        }

        public static Vector2 LerpVector2(Vector2 from, Vector2 to, float t)
        {
            float x = Mathf.Lerp(from.x, to.x, t);
            float y = Mathf.Lerp(from.y, to.y, t);
            return new Vector2(x, y);
        }

        public static Color LerpColor(Color from, Color to, float t)
        {
            float r = Mathf.Lerp(from.r, to.r, t);
            float g = Mathf.Lerp(from.g, to.g, t);
            float b = Mathf.Lerp(from.b, to.b, t);
            float a = Mathf.Lerp(from.a, to.a, t);
            return new Color(r,g,b,a);
        }

        /// <summary>
        /// 获得某个action列表的总长度
        /// </summary>
        public static float GetDuration<T>(List<T> actionList) where T : BattleAction
        {
            // Sums Duration over the list; an empty list gives 0.
            float duration = 0;
            for (int i = 0; i < actionList.Count; i++)
            {
                duration += actionList[i].Duration;
            }
            return duration;
        }

        /// <summary>
        /// 获得某个action列表的最长的单个动作长度
        /// </summary>
        public static float GetMaxDuration<T>(List<T> actionList) where T : BattleAction
        {
            // Starts from 0, so an empty list, or one whose durations are all 0 or less, returns
            // 0.
            float duration = 0;
            for (int i = 0; i < actionList.Count; i++)
            {
                if (actionList[i].Duration > duration)
                {
                    duration = actionList[i].Duration;
                }
            }
            return duration;
        }

        /// <summary>
        /// 根据弧度获取角度 hu 弧度 返回的是角度
        /// </summary>
        public static float GetAngleByRad(float hu)
        {
            // Divides by pi/180, so pi radians gives 180 degrees.
            float p = (float)(Math.PI / 180);
            float g = hu / p;
            return g;
        }

        /// <summary>
        /// 根据角度获取弧度 angle 是角度 返回的是弧度
        /// </summary>
        public static float GetRadByAngle(float angle)
        {
            // Multiplies degrees by pi/180, so 90 gives about 1.5708.
            float p = (float)(Math.PI / 180);
            float hu = angle * p;
            return hu;
        }

        /// <summary>
        /// 获得角度的余弦值 输入的是角度 不是弧度
        /// </summary>
        public static float Cos(float angle)
        {
            // The angle is in degrees and is converted before Mathf.Cos, so Cos(60) is 0.5.
            return (float)Mathf.Cos(GetRadByAngle(angle));
        }

        /// <summary>
        /// 获得角度的正弦值 输入的是角度 不是弧度
        /// </summary>
        public static float Sin(float angle)
        {
            return (float)Mathf.Sin(GetRadByAngle(angle));
        }

        /// <summary>
        /// 从kb转化为Mb
        /// </summary>
        public static float ChangeSizeKbToMb(float kbsize)
        {
            // Uses a factor of 1000 rather than 1024, then rounds to two decimals, so 1536 becomes
            // 1.536 and then 1.54.
            float size = kbsize;
            size *= 0.001f;
            size = (float)Math.Round(size, 2);

            return size;
        }

		#region AnimationSpeed

		/// <summary>
		/// 动画的速度
		/// </summary>
		private static float m_FrameTime = 0.017f;
		/// <summary>
		/// At 0.017 s per frame, 23 frames give 0.391 s, which is the delay DialoguePlotUnit waits
		/// before despawning its UI.
		/// </summary>
		public static float GetAnimationTime(int frame)
		{
			return m_FrameTime * frame;
		}

		#endregion

	}
}
