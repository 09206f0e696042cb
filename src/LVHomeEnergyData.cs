/*
 * Holds one 28-byte acquisition frame for the home energy module and exposes it as seven floats.
 * The base class receives the data type and the byte count. Clone copies the raw byte buffer into
 * a fresh instance. GetAllChannels asks GetData for channel 0 only, and GetData reads each 4-byte
 * group of the buffer as one float.
 */
using System;
using RaltaLia.Acq;

namespace RaltaLia.Instruments.LVHomeEnergy
{
    /// <summary>
    /// Data acquisition for the home energy module.
    /// </summary>
    [Serializable]
    class LVHomeEnergyData : LVAcqData
    {
        ////////////////////////////////////////////////////////////////////////////////
        #region Constants and Fields
        ////////////////////////////////////////////////////////////////////////////////

        // 7 float = 28 bytes
        private const int NB_BYTES = 7 * 4;
        #endregion
        ////////////////////////////////////////////////////////////////////////////////
        #region Constructors
        ////////////////////////////////////////////////////////////////////////////////


        public LVHomeEnergyData() : base(LVAcqDataType.LVHomeEnergy, NB_BYTES)
        {
        }

        #endregion

        ////////////////////////////////////////////////////////////////////////////////
        #region Public Methods
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Create a clone of current object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            LVHomeEnergyData _clone = new LVHomeEnergyData();
            // All of the raw bytes are copied into the new instance's own buffer, so the clone has
            // the same values as this object.
            this.mData.CopyTo(_clone.mData, 0);
            return _clone;
        }

        public System.Collections.ArrayList GetAllChannels()
        {
            System.Collections.ArrayList value = new System.Collections.ArrayList();

            // The loop runs once, so the list always holds a single float[7] for channel 0.
            for (int i = 0; i < 1; i++)
            {
                value.Add(GetData(i));
            }
            return value;
        }

        #endregion

        #region Private Methods
        unsafe private float[] GetData(int channel)
        {
            // Step depend on data type
            float data = 0f;
            // Seven values of 4 bytes each fill the 28-byte frame that NB_BYTES declares.
            short step = 7;
            float[] result = new float[step];

            // get values
            if (channel < 1)
            {
                // Must have the byte in this order, since they will be converted in float afterwards
                int index;
                // The pointer writes each byte straight into the memory of the float, so the bytes
                // are read in the host's byte order with no conversion.
                byte* floatPtr = (byte*)&data;
                {
                    for (int i = 0; i < step; i++)
                    {
                        // For channel 0 this is i * 4, so value i = 3 comes from bytes 12 to 15.
                        index = i * 4 + channel * (step) * 4;
                        *(floatPtr + 0) = mData[index + 0];
                        *(floatPtr + 1) = mData[index + 1];
                        *(floatPtr + 2) = mData[index + 2];
                        *(floatPtr + 3) = mData[index + 3];
                        result.SetValue(data, i);
                    }
                }
            }
            // For channel 1 or higher the loop is skipped, so the method returns seven zeros.
            return result;
        }

        #endregion
    }
}
