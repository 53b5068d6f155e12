/*
 * Static helpers for game code: logging an analytics event before sharing a link, deriving a mask
 * sprite name from a base name, measuring a signed angle between two vectors, and turning a float
 * into a reduced fraction returned as two strings.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
	public static class GameExtensions
	{
        public static void ShareGame()
        {
            DataAnalysisMgr.S.CustomEvent("ShareGameLink");
            SocialMgr.S.ShareTextWithURL("Let's play!", "Such a Funny Game!", "https://play.google.com/");
        }

        public static string GetMaskImg(string name)
        {
            return name + "_h";
        }

        /// <summary>
        /// Gives the angle in degrees between v1 and v2 in (-180, 180]. The sign depends on whether
        /// v1 × v2 points along n or against it. For example, v1 right, v2 up and n forward give
        /// atan2(1, 0) = 90.
        /// </summary>
        public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
        {
            return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Scales the invariant-culture text by 10^(fraction digits) and divides both parts by
        /// their gcd, found by repeated subtraction. For example, 0.75 gives 75/100, gcd 25, so
        /// {"3","4"}. Text with no '.' returns {whole, "1"}.
        /// </summary>
        public static string[] decimalToFraction(float inNum)
		{
            string[] str = inNum.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
            if (str.Length < 2) return new string[2] { str[0], "1" };
            int n = str[1].Length;
            int ratio = System.Convert.ToInt32(System.Math.Pow(10, n));
            int numerator = System.Convert.ToInt32(inNum * ratio);
            //get gcd
            int tempNum1 = System.Math.Abs(numerator);
            int tempNum2 = ratio;
            while (tempNum1 != tempNum2)
            {
                if (tempNum1 > tempNum2) tempNum1 -= tempNum2;
                else tempNum2 -= tempNum1;
            }
            numerator = numerator / tempNum1;
            ratio = ratio / tempNum1;
            return new string[2] { numerator.ToString(), ratio.ToString() };
        }
    }
}
