using System;

namespace ATV32Personalisation
{
    public class BitField
    {
        #region Methods
        /// <summary>
        /// Enable a bit at iIndex for byValue
        /// </summary>
        public static byte Enable(ref byte byValue, byte byIndex)
        {
            // no overlfow for index
            if (byIndex >= 8)
                return 0;
            uint iIndexValue = (byte)Math.Pow(2, byIndex);
            byValue = (byte)(byValue | Convert.ToByte(iIndexValue));
            return byValue;
        }

        /// <summary>
        /// Disable a bit at iIndex for byValue
        /// </summary>
        public static byte Disable(ref byte byValue, byte byIndex)
        {
            // no overlfow for index
            if (byIndex >= 8)
                return 0;
            uint iIndexValue = (byte)Math.Pow(2, byIndex);
            byValue = (byte)(byValue & ~Convert.ToByte(iIndexValue));
            return byValue;
        }

        /// <summary>
        /// Check the value of bit at index iIndex for iValue
        /// </summary>
        public static bool IsTrue(byte byValue, byte byIndex)
        {
            // no overlfow for index
            if (byIndex >= 8)
                return false;
            return IsTrue((uint)byValue, byIndex);

        }

        /// <summary>
        /// Check the value of bit at index iIndex for iValue
        /// </summary>
        public static bool IsTrue(UInt16 iValue, byte byIndex)
        {
            // no overlfow for index
            if (byIndex >= 16)
                return false;
            return IsTrue((uint)iValue, byIndex);

        }

        /// <summary>
        /// Check the value of bit at index iIndex for iValue
        /// </summary>
        public static bool IsTrue(UInt32 iValue, byte byIndex)
        {
            // no overlfow for index
            if (byIndex >= 32)
                return false;
            uint iIndexValue = (uint)Math.Pow(2, byIndex);
            return ((iValue & iIndexValue) == iIndexValue) ? true : false;
        }

        /// <summary>
        /// Check the value of bit at index iIndex for byValue
        /// </summary>
        public static bool IsFalse(UInt32 iValue, byte byIndex)
        {
            return IsTrue(iValue, byIndex) ? false : true;
        }

        public static void RetrievePosition(int iPositionIn, ref int iIndexOut, ref int iOutBitPos, bool bReverse)
        {
            if (bReverse == true)
                iOutBitPos = 7 - (iPositionIn % 8);
            else
                iOutBitPos = (iPositionIn % 8);
            iIndexOut = iPositionIn / 8;

        }
        #endregion
    }
}
