/*
 * On module awake, registers the default button sound from the constant table with the shared
 * resource holder, then loads the holder's resources synchronously.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class CommonResModule : AbstractModule
    {
        protected override void OnComAwake()
        {
            HoldCommonAudio();
            TSingleton<ResHolder>.S.loader.LoadSync();
        }

        private void HoldCommonAudio()
        {
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
        }
    }
}
