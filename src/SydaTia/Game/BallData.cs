/*
 * A saved snapshot of one ball: its level, plus world position and Euler rotation as
 * comma-separated strings. UpdatePos fills all three and marks the data dirty.
 */
using System.Globalization;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class BallData : IDataClass
    {
        public int level;
        public string posVec;
        public string rotVec;

        public BallData()
        {
            // Hooks into PlayerInfoMgr's dirty recorder, which SetDataDirty reports to.
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public void UpdatePos(BallBase ball)
        {
            level = ball.level;
            Vector3 pos = ball.transform.position;
            // Four decimals with invariant culture always use '.' as the decimal point, for
            // example "1.2500,-3.0000,0.0000", whatever the device locale.
            posVec = string.Format("{0},{1},{2}"
                , pos.x.ToString("f4", CultureInfo.InvariantCulture)
                , pos.y.ToString("f4", CultureInfo.InvariantCulture)
                , pos.z.ToString("f4", CultureInfo.InvariantCulture));
            Vector3 rot = ball.transform.eulerAngles;
            rotVec = string.Format("{0},{1},{2}"
                , rot.x.ToString("f4", CultureInfo.InvariantCulture)
                , rot.y.ToString("f4", CultureInfo.InvariantCulture)
                , rot.z.ToString("f4", CultureInfo.InvariantCulture));
            SetDataDirty();
        }
    }
}
