using System;
using ParametersManager.Valorizations.Parameters;

namespace ATV32Personalisation
{
    public class ParameterPersonalizationDetails : ICloneable
    {
        /// <summary>
        /// Correspondant parameter object
        /// </summary>
        public ParametersManager.Valorizations.Parameters.IParameter Parameter { get; set; }
        /// <summary>
        /// Name of the parameter
        /// </summary>
        public string ParamId { get; set; }
        /// <summary>
        /// Address of parameter
        /// </summary>
        public uint ParamAddress { get; set; }
        /// <summary>
        /// Scale factor
        /// </summary>
        public ushort Multiplier { get; set; }
        /// <summary>
        /// Scale factor
        /// </summary>
        public ushort Divider { get; set; }
        /// <summary>
        /// Offset
        /// </summary>
        public double Offset { get; set; }
        /// <summary>
        /// Offset without user unit factor (divider and multiplier only) used for device communication
        /// </summary>
        public short OffsetRawValue { get; set; }
        /// <summary>
        /// Customized Name
        /// </summary>
        public string CustomizedPrmLabel { get; set; }
        /// <summary>
        /// Customized Unit
        /// </summary>
        public string CustomizedPrmUint { get; set; }
        /// <summary>
        /// Unit
        /// </summary>
        public string UnitCfg { get; set; }
        /// <summary>
        /// Current value
        /// </summary>
        public double ParameterCurrentValue { get; set; }
        /// <summary>
        /// Result value
        /// </summary>
        public double ParamResultValue { get; set; }
        /// <summary>
        /// Modification status
        /// </summary>
        public bool IsValidated { get; set; }
        /// <summary>
        /// Unit Type : Hz,rpm,s
        /// </summary>
        public UnitType UnitType { get; set; }

        #region ICloneable Members

        public object Clone()
        {
            return MemberwiseClone();
        }
        #endregion
    }
}
