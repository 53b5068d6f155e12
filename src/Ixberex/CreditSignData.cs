/*
 * Daily sign-in state: a seven-step cycle position, a total sign count and the day index of the
 * last sign.
 */
using System;
using SydaTia.Game;

namespace Ixberex
{
    public class CreditSignData : DataDirtyHandler
    {
        public string strFirstStartTime;
        public int signId;
        public int signCount;
        public int passDay = -1;

        public CreditSignData()
        {
            if (String.IsNullOrEmpty(strFirstStartTime))
            {
                strFirstStartTime = DateTime.Now.ToLongDateString();
            }

            if (signCount <= 0)
            {
                signCount = 0;
            }
        }

        public int GetPassDay()
        {
            // strFirstStartTime holds only a date, so it parses to midnight; signing the next day
            // at 10:00 gives 1.
            DateTime oldDate = DateTime.Parse(strFirstStartTime);
            return (DateTime.Now - oldDate).Days;
        }

        public void DoSign()
        {
            signId += 1;
            signCount += 1;

            DataClassHandler<CreditLocalData>.data.ClearHasADSign();
            passDay = GetPassDay();

            // signId cycles from 0 to 6: the sign that brings it to 7 resets it to 0.
            if (signId >= 7)
            {
                signId = 0;
            }

            SetDataDirty();
        }

        /// <summary>
        /// True when the last sign was made on today's day index.
        /// </summary>
        public bool isGetDaily()
        {
            return GetPassDay() == passDay;
        }
    }
}
