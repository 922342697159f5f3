/*
 * Holds level bounds, maps an index to an AccessControlType and returns two label arrays read from
 * MessageManager under fixed message IDs. Nothing is cached here, so each property read calls
 * MessageManager again.
 */
using App.Matching;
using App.Archive;

namespace App.Data
{
    /// <summary>
    /// 库设置
    /// </summary>
    public static class AccessHelper
    {
        /// <summary>
        /// DefaultLevel 6 lies inside MinLevel 1 to MaxLevel 7, and TopLevel equals MaxLevel.
        /// </summary>
        public const int DefaultLevel = 6;

        public const int MaxLevel = 7;

        public const int MinLevel = 1;

        public const int TopLevel = 7;

        /// <summary>
        /// 序号转访问控制类型
        /// </summary>
        /// <param name="index">序号</param>
        /// <returns>序号为 0 时返回允许，其余返回拒绝</returns>
        public static System.Security.AccessControl.AccessControlType ToAccessControlType(int index)
        {
            {
                // Only exactly 0 yields Allow; 1, -1 or any other value yields Deny.
                if ((index == 0))
                {
                    return System.Security.AccessControl.AccessControlType.Allow;
                }
                else
                {
                    return System.Security.AccessControl.AccessControlType.Deny;
                }
            }
        }


        /// <summary>
        /// 返回主表文本
        /// </summary>
        public static string[] PrimaryLabels
        {
            get
            {
                return MessageManager.GetMessageLines(1088);

            }
        }

        /// <summary>
        /// 返回子表文本
        /// </summary>
        public static string[] SecondaryLabels
        {
            get
            {
                // Same pattern as PrimaryLabels, with message ID 1089.
                return MessageManager.GetMessageLines(1089);

            }
        }

    } // Class
} // Namespace
