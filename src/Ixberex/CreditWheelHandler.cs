/*
 * Reads a wheel config's string type as a WheelRewardType and branches on three reward kinds: red
 * pack, any ball and force ball.
 */
using UnityEngine;
using Ixberex;
using SydaTia.Game;

namespace Ixberex {
    public class CreditWheelHandler {

        public void Handle(int amount, params  object[] param) {

        }

        public void Handle(TDCreditWheel conf) {
            var type = conf.type.GetStringEnum<WheelRewardType>();
            switch(type) {
                case WheelRewardType.Redpack:
                    break;
                case WheelRewardType.AnyBall:
                    break;
                case WheelRewardType.ForceBall:
                    break;
            }
        }
    }
}
