/*
 * Persistent jackpot data holder that loads its saved data when constructed and then turns on
 * automatic saving.
 */
using SydaTia.Game;

namespace Ixberex
{
    public class CreditJPInfoMgr : DataClassHandler<CreditJackpotData>
    {
        public static EventSystem itemEventSystem = new EventSystem();
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

        public CreditJPInfoMgr()
        {
            Load();
            EnableAutoSave();
        }
    }
}
