namespace RaltaLia.Instruments.LVHomeEnergy
{
    /// <summary>
    /// Current measurement mode.
    /// </summary>
    public enum CurrentMode
    {
        AC = 0,
        DC = 1,
    }

    /// <summary>
    /// Current mode selection.
    /// </summary>
    public enum CurrentModeSel
    {
        /// <summary>
        /// AC and DC share numbers with CurrentMode, so casting a CurrentMode keeps its meaning;
        /// ACAndDC exists only here.
        /// </summary>
        AC = 0,
        DC = 1,
        ACAndDC = 2,
    }

    /// <summary>
    /// DC-DC converter duty cycle mode.
    /// </summary>
    public enum DutyCycleMode
    {
        Q1 = 0,
        Q4 = 1,
    }

    /// <summary>
    /// Energy mode.
    /// </summary>
    public enum EnergyMode
    {
        Reset = 0,
    }

    /// <summary>
    /// Voltage measurement mode.
    /// </summary>
    public enum VoltageMode
    {
        AC = 0,
        DC = 1,
    }

    /// <summary>
    /// Voltage mode selection.
    /// </summary>
    public enum VoltageModeSel
    {
        /// <summary>
        /// AC and DC match VoltageMode numerically; ACAndDC is the only extra value.
        /// </summary>
        AC = 0,
        DC = 1,
        ACAndDC = 2,
    }
}
