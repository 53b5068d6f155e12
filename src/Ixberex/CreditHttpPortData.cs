/*
 * Plain classes that LitJson fills from the reward server's replies, one nested group per
 * CreditHttpHandler endpoint. Each group has a DataReceive that adds a typed data field to
 * BaseReceive. Field names are the JSON keys themselves, so renaming a field stops that key from
 * being read. CreditHttpHandler.Send creates these with new() for its failure reply, so each
 * DataReceive keeps a parameterless constructor and leaves data null in that case.
 */
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Reply shapes of the reward server, read by LitJson. Every reply carries code (0 on success)
    /// and msg; data holds the payload.
    /// </summary>
    public class CreditHttpPortData
    {
        public class BaseReceive
        {
            /// <summary>
            /// CreditHttpHandler.Send puts CODE_NETWORK_ERROR here when the request itself fails,
            /// so a nonzero code can come from the client as well as from the server.
            /// </summary>
            public int code;
            public string msg;
        }

        #region user
        /// <summary>
        /// One account record; the same shape comes back in UserDataReceive and as the user field
        /// of Bind_Invitation.
        /// </summary>
        public class UserData
        {
            public string id;
            public string name;
            public string avatar;
            public string invitation_code;
            public string wechat_openid;
            /// <summary>
            /// Whole points as an int, while the withdraw and exchange replies declare current_coin
            /// as a double.
            /// </summary>
            public int coin;
            /// <summary>Cash withdrawn so far, in yuan.</summary>
            public double cash;
            public bool has_withdrawn;
            /// <summary>True in the first reply after registration only.</summary>
            public bool is_new;
        }

        public class UserDataReceive : BaseReceive
        {
            public UserData data;
        }

        public class User_Ranking
        {
            public class SubData
            {
                public string id;
                public string name;
                public int coin;
            }

            public class DataReceive : BaseReceive
            {
                public List<SubData> data;
            }
        }
        #endregion

        #region mission
        public class Get_Mission_Info
        {
            public class Mission
            {
                public string id;
                public int bonus;
            }

            public class SubData
            {
                public List<Mission> missions;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Mission_Submit
        {
            /// <summary>
            /// The type that CreditGameParamValidator.HandleGameItemMission receives for a verified
            /// mission.
            /// </summary>
            public class SubData
            {
                public int current_coin;
                public string mission_id;
                /// <summary>
                /// A record id of this kind is what MissionSubmitMultiple puts into its path as
                /// recordId.
                /// </summary>
                public string record_id;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Mission_Submit_Multi
        {
            public class SubData
            {
                public int current_coin;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Mission_Query
        {
            public class Record
            {
                /// <summary>
                /// CreditAchieveData.UpdateNetData looks up each mission_id in the achievement
                /// table and counts it; an id with no row is skipped.
                /// </summary>
                public string mission_id;
            }

            public class SubData
            {
                /// <summary>
                /// total is the server's own count, while records holds only the requested page, so
                /// the two can differ.
                /// </summary>
                public int total;
                public List<Record> records;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }
        #endregion

        #region withdraw
        public class Get_Withdraw_Info
        {
            public class Mission
            {
                public string id;
                /// <summary>Yuan.</summary>
                public double amount;
                /// <summary>Withdrawals allowed on this tier; 0 or less means no limit.</summary>
                public int limit;
                public string text;
                public string description;
            }

            public class SubData
            {
                /// <summary>Points per yuan.</summary>
                public int today_exchange_rate;
                public List<Mission> missions;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Withdraw_Request
        {
            public class SubData
            {
                public double current_coin;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Exchange_Request
        {
            public class SubData
            {
                public double current_coin;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }
        #endregion

        #region invitation
        public class Bind_Invitation
        {
            public class SubData
            {
                public int award;
                public int current_coin;
                public UserData user;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Get_Invitation_Record
        {
            public class SubData
            {
                public int total;
                /// <summary>Invitees who have bound a WeChat account.</summary>
                public int valid;
                /// <summary>Coins awarded for binds to this user's code.</summary>
                public int bound_coin;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }
        #endregion

        #region user key/value
        public class Store_Data
        {
            /// <summary>
            /// Has no data field, so the store reply is read for code and msg only.
            /// </summary>
            public class DataReceive : BaseReceive
            {
            }
        }

        public class Retrieve_Data
        {
            /// <summary>
            /// Likewise reads only code and msg; no stored value is taken from the reply into this
            /// type.
            /// </summary>
            public class DataReceive : BaseReceive
            {
            }
        }
        #endregion
    }
}
