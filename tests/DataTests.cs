/*
 * Checks how LVHomeEnergyData decodes its byte frame. Frame writes floats straight into the
 * instance's private buffer, and the tests read them back through GetAllChannels and through a
 * clone.
 */
using System;
using System.Collections;
using System.Reflection;
using Xunit;

namespace RaltaLia.Instruments.LVHomeEnergy.Tests
{
    public class DataTests
    {
        /// <summary>
        /// Reads the private mData field declared on the LVAcqData base type, so a test can write
        /// into the same buffer the instance decodes.
        /// </summary>
        private static byte[] Raw(LVHomeEnergyData data)
        {
            return (byte[])typeof(RaltaLia.Acq.LVAcqData).GetField("mData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(data);
        }

        private static LVHomeEnergyData Frame(params float[] values)
        {
            LVHomeEnergyData data = new LVHomeEnergyData();
            for (int i = 0; i < values.Length; i++)
            {
                // Each float takes four bytes in the machine's byte order, so value i lands at
                // offset 4*i. Seven values fill bytes 0 to 27.
                BitConverter.GetBytes(values[i]).CopyTo(Raw(data), i * 4);
            }
            return data;
        }

        [Fact]
        public void GetAllChannels_TurnsTheTwentyEightBytesIntoSevenFloats()
        {
            ArrayList channels = Frame(1f, 760f, 10000f, 1280f, 2f, -3.5f, 6f).GetAllChannels();

            Assert.Single(channels);
            Assert.Equal(new float[] { 1f, 760f, 10000f, 1280f, 2f, -3.5f, 6f }, (float[])channels[0]);
        }

        [Fact]
        public void Clone_CopiesTheBytesIntoItsOwnBuffer()
        {
            LVHomeEnergyData original = Frame(3f, 1300f, 1300f, 0f, 1f, 0f, 9f);

            LVHomeEnergyData clone = (LVHomeEnergyData)original.Clone();
            // Offset 24 is the seventh float. Zeroing it in the original after cloning must leave
            // the clone's 9 in place.
            BitConverter.GetBytes(0f).CopyTo(Raw(original), 24);

            Assert.Equal(new float[] { 3f, 1300f, 1300f, 0f, 1f, 0f, 9f }, (float[])clone.GetAllChannels()[0]);
        }
    }
}
