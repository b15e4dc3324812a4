using System;
using ArchitectureLayer.Architecture;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes.Scalar;
using ParametersManager.Descriptors.DataTypes.Scalar.Limits;
using ParametersManager.Descriptors.DataTypes.Strings;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ATV32Personalisation
{
    #region HMI Data
    public class HMIData : IEquatable<HMIData>
    {
        #region Members

        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        /// <summary>
        /// Ident ATVIT parameter name
        /// </summary>
        private string m_strIdentName;

        /// <summary>
        /// Position in My Menu
        /// </summary>
        private int m_iMyMenuPosition;

        /// <summary>
        /// HMI Parameter from Parameters Manager
        /// </summary>
        private IParameter m_HMIParam;

        /// <summary>
        /// Parameter from Parameters Manager
        /// </summary>
        private IParameter m_Param;

        /// <summary>
        /// Parameter is hidden
        /// </summary>
        private bool m_bIsHide;

        private bool m_Forbidden;

        #endregion

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public HMIData()
        {
            m_bIsHide = false;
            m_iMyMenuPosition = -1;
            m_strIdentName = string.Empty;
        }

        /// <summary>
        /// Add menu in My menu
        /// </summary>
        public void AddInMyMenu(int iMyMenuPosition)
        {
            m_iMyMenuPosition = iMyMenuPosition;
        }

        /// <summary>
        /// Update the position index of the parameter, which is into the My Menu zone
        /// This is used when something change before, the index is updated
        /// </summary>
        public void UpdateParameterMenuPositionOnAdd(int iMyMenuPosition)
        {
            m_iMyMenuPosition = iMyMenuPosition;
        }

        /// <summary>
        /// Update the position index of the parameter, which is into the My Menu zone
        /// This is used when something change before, the index is updated
        /// </summary>
        public void UpdateParameterMenuPositionOnRemove(int iMyMenuPosition)
        {
            m_iMyMenuPosition = -1;
        }

        /// <summary>
        /// The Hmi Data is removed from My Menu
        /// </summary>
        public void RemoveFromMyMenu()
        {
            m_iMyMenuPosition = -1;
        }

        /// <summary>
        /// Return if the parameter is in My Menu
        /// </summary>
        public bool IsInMyMenu()
        {
            return (m_iMyMenuPosition == -1) ? false : true;
        }

        /// <summary>
        /// Return My Menu postion of the parameter
        /// </summary>
        public int GetMyMenuPos()
        {
            return m_iMyMenuPosition;
        }

        /// <summary>
        /// Return true if the item is a menu
        /// </summary>
        public bool IsMenu()
        {
            bool bIsMenu = false;
            if (m_HMIParam != null)
            {
                bIsMenu = (m_HMIParam.TemplateId ==  PersonalisationCte.GetMenuTemplate());
            }
            return bIsMenu;
        }

        public bool Forbidden
        {
            get
            {
                return m_Forbidden;
            }
            set
            {
                m_Forbidden = value;
            }
        }

        /// <summary>
        /// Accessor for hide
        /// </summary>
        public bool Hide
        {
            set
            {
                m_bIsHide = value;
            }
        }

        /// <summary>
        /// Accessor for hide
        /// </summary>
        public bool IsHidden()
        {
            return m_bIsHide;
        }

        /// <summary>
        /// Accessor for HMI parameter 
        /// Update metadata and the forbidden attribute
        /// </summary>
        public IParameter HMIParam
        {
            set
            {
                m_HMIParam = value;
                m_bIsHide = m_HMIParam.GetAttribute(PersonalisationCte.GetAttributeHidden()).AsBoolean();
                Forbidden = PersonalisationCte.ForbiddenMenuList.Contains(m_HMIParam.Id);
            }
        }

        /// <summary>
        /// Accessor for parameter
        /// Update metadata
        /// </summary>
        public IParameter Param 
        {
            get
            {
                return m_Param;
            }
            set 
            {
                m_Param = value;
                if (m_Param != null)
                {
                    IExtendedAttribute attrParamId = m_HMIParam.GetAttribute(PersonalisationCte.GetAttributeParamId());
                    if (attrParamId != null)
                    {
                        m_strIdentName = attrParamId.AsString();
                    }
                }
            }
        }

        /// <summary>
        /// Get the parameter position from the HMI item
        /// </summary>
        public int GetPosition()
        {
            int iPosition = -1;
            IExtendedAttribute attrPosition = m_HMIParam.GetAttribute(PersonalisationCte.GetAttributeTreePosition());
            if (attrPosition != null)
            {
                iPosition = int.Parse(attrPosition.AsString());
            }

            return iPosition;
        }

        /// <summary>
        /// Get the parameter rank from the HMI item
        /// </summary>
        public int GetRank()
        {
            int iRank = -1;
            IExtendedAttribute attrPosition = m_HMIParam.GetAttribute(PersonalisationCte.GetAttributeValRank());
            if (attrPosition != null)
            {
                iRank = int.Parse(attrPosition.AsString());
            }

            return iRank;
        }

        /// <summary>
        /// Return the id parameter
        /// </summary>
        public string GetHMIIdentName()
        {
            string strHmiId  = string.Empty;

            if (m_HMIParam != null)
            {
                strHmiId = m_HMIParam.Id;
            }
            return strHmiId;
        }

        /// <summary>
        /// Check if strName is the parameter name
        /// </summary>
        public bool IsSameIdent(string strName)
        {
            return ((m_strIdentName == strName) && !(string.IsNullOrEmpty(strName)));
        }

        /// <summary>
        /// Return parameter name
        /// </summary>
        public string GetIdentName()
        {
            return m_strIdentName;
        }

        /// <summary>
        /// Return parameter short label
        /// </summary>
        public string GetShortLabel()
        {
            string strOutPut = "";
            if (m_Param != null)
            {
                IExtendedAttribute attrShortLabel = m_Param.GetAttribute(PersonalisationCte.GetAttributeShortLabel());
                if (attrShortLabel != null)
                {
                    strOutPut = attrShortLabel.AsString();
                }
            }

            return strOutPut;
        }

        /// <summary>
        /// Return parameter unit label
        /// </summary>
        public string GetUnitLabel()
        {
            string strOutPut = "";
            if (m_Param != null)
            {
                IExtendedAttribute attrUnitLabel = m_Param.GetAttribute("UnitLabel");
                if (attrUnitLabel != null)
                {
                    strOutPut = attrUnitLabel.AsString();
                }
            }

            return strOutPut;
        }

        /// <summary>
        /// Return parameter displayed current value
        /// </summary>
        public object GetParameterCurrentValue(IKernel kernel)
        {
            object oOutPut = "";
            if (m_Param != null)
            {
                IExtendedAttribute attrDisplayedValue = m_Param.GetAttribute("DisplayedValue");
                if (attrDisplayedValue != null)
                {
                    oOutPut = attrDisplayedValue.AsString();
                }
            }

            return oOutPut;
        }

        /// <summary>
        /// Return parameter displayed factory value
        /// </summary>
        public object GetParameterFactoryValue(IKernel kernel)
        {
            object oOutPut = "";
            if (m_Param != null)
            {
                IExtendedAttribute attrDisplayedFactoryValue = m_Param.GetAttribute("DisplayedFactoryValue");
                if (attrDisplayedFactoryValue != null)
                {
                    oOutPut = attrDisplayedFactoryValue.AsString();
                }
            }

            return oOutPut;
        }

        /// <summary>
        /// Return modbus address
        /// </summary>
        public uint GetParameterAddress()
        {
            uint iOutPut = 0;
            if (m_Param != null)
            {
                IExtendedAttribute attrmbAddress = m_Param.GetAttribute("mbAddress");
                if (attrmbAddress != null)
                {
                    iOutPut = Convert.ToUInt32(attrmbAddress.AsObject());
                }
            }

            return iOutPut;
        }

        /// <summary>
        /// Check if value type is booloean
        /// </summary>
        public bool IsBooleanType()
        {
            bool bIsBoolean = false;
            if (m_Param != null)
            {
                if ((m_Param.GetAttribute("Value").DataType is EnumType<ushort>) ||
                    (m_Param.GetAttribute("Value").DataType is EnumType<short>))
                    bIsBoolean = true;
            }

            return bIsBoolean;
        }

        /// <summary>
        /// Returns a copy of this HMI Data, for a cloned node
        /// </summary>
        public HMIData Clone()
        {
            return (HMIData)MemberwiseClone();
        }

        public static string BuildMyMenuText(HMIData Param)
        {
            return Param.GetIdentName() + " (" + Param.GetShortLabel() + ")";
        }
        #region IEquatable<HMIData> Members

        public bool Equals(HMIData other)
        {
            return (other.m_strIdentName == this.m_strIdentName);
        }

        #endregion

        #endregion
    }
    #endregion
}
