using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Groups;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using System.Windows.Forms;
using System.Reflection;
using ParametersManager.Valorizations.Tools;
using MBDeviceModel;
using System.Drawing;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model.Device;
using ATV32Interpreter.ATV32ParametersManager;
using ATV32ParametersManager;
using ATV32DriveV1DeviceServices.Download;


namespace ATV32Personalisation
{
    /// <summary>
    /// this Data Manager build two TreeNodes.
    /// -The first one is based on the Configuration file.
    /// It's a view of the parameters that are member of HMI and the visibility is extract from it.
    /// The root and parent nodes are created from the group 
    /// (and the shared group and subgroup(which will help to implement the shared behavior)
    /// as the Hmi group name convention was not enough significant).
    /// The Nodes can be check or not and are sorted depending on their treePos attribute.
    /// -The second is My Menu Tree, built from the Tree group.
    /// It is built depending on the parameter order option setted in the configuration manager.
    /// For each node of this tree the Hmi Data will be referenced in the HmiData list excepted for group node.
    /// (because the group doesn't be shown in the new hmi).
    /// To build it simply use the buils with the parent tree root
    /// </summary>
    public class PersonalisationHMIDataManager
    {
        #region Fields

        /// <summary>
        /// The hmi Visibility tree root node
        /// </summary>
        private HMINode m_RootMyMenu;

        /// <summary>
        /// The tree Visibility tree root node
        /// </summary>
        private HMINode m_RootVisibilityNode;

        /// <summary>
        /// The Parameters tab target zone tree root node
        /// </summary>
        private HMINode m_RootParameters;

        /// <summary>
        /// The HmiData list of My Menu entries
        /// </summary>
        private List<HMIData> m_MyMenuList;

        /// <summary>
        /// The list of shared Nodes
        /// </summary>
        private List<HMINode> m_SharedList;
        
        /// <summary>
        /// The list of all the node created(so all the leaves,we don't take care of groups)
        /// </summary>
        private List<HMINode> m_LeafList;

        /// <summary>
        /// The architecture kernel
        /// </summary>
        private IKernel kernel;

        /// <summary>
        /// The attribute allowed to retrieve the pcd state
        /// </summary>
        private IAttribute pcdValAttribute;

        /// <summary>
        /// Parameter manager
        /// </summary>
        private ParametersManagerBrick pmBrick;

        /// <summary>
        /// String representing the device PM brick
        /// </summary>
        public const string DEVICE_PM_BRICK_PATH = "ATV32#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// Id of the deviceModel
        /// </summary>
        private const string _DEVICEPM_MODEL_ID = "DeviceParameters";

        /// <summary>
        /// Device PM model
        /// </summary>
        private IModel deviceModel;
        
        #region Personalized parameter group parameter IDs
        /// <summary>
        /// ParamAddress parameter ID in the Personalized parameter group
        /// </summary>
        private const string ParamAddress = "ParamAddress";

        /// <summary>
        /// Multiplier parameter ID in the Personalized parameter group
        /// </summary>
        private const string Multiplier = "Multiplier";

        /// <summary>
        /// Divider parameter ID in the Personalized parameter group
        /// </summary>
        private const string Divider = "Divider";

        /// <summary>
        /// Offset parameter ID in the Personalized parameter group
        /// </summary>
        private const string Offset = "Offset";

        /// <summary>
        /// CustomizedPrmLabel parameter ID in the Personalized parameter group
        /// </summary>
        private const string CustomizedPrmLabel = "CustomizedPrmLabel";

        /// <summary>
        /// CustomizedPrmUint parameter ID in the Personalized parameter group
        /// </summary>
        private const string CustomizedPrmUint = "CustomizedPrmUint";

        /// <summary>
        /// UnitCfg parameter ID in the Personalized parameter group
        /// </summary>
        private const string UnitCfg = "UnitCfg";

        /// <summary>
        /// _Protect suffix attribute present in the the protectable parameters
        /// </summary>
        private const string UnderScoreProtect = "_Protect";
        #endregion
        #region Local contants

        /// <summary>
        /// Maximum number of parameters 
        /// </summary>
        private const int NumberOfParametersThatCanBePersonalized = 15;
        
        /// <summary>
        /// Id of the HmiMenu Configuration manager service
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";
        #endregion

        /// <summary>
        /// PCD state of the UI
        /// </summary>
        [FlagsAttribute()]
        public enum PCDState
        {
            None = 0,
            KeypadProtected = 0x002,
            ModbusProtected = 0x008,
            CANopenProtected = 0x040,
            CommunicationProtected = 0x200,
        }

        #region Menu Configuration parameter overrides
        private List<HMINode> menuList = new List<HMINode>();


        // Protected parameter list
        private List<string> ProtectedParameters = new List<string>();

        private string Value = "Value";
        private string UnitLabel = "UnitLabel";
        private string ShortLabel = "ShortLabel";
        private string GpBasedUnit = "GpBasedUnit";
        private string UnitId = "UnitId";
        private string unitsConfig = "UNITS";
       
        public readonly List<string> standardUnits = new List<string> { "", "%", "mA", "A", "mOhm", "Ohm", "V", "W", "kW", "kWh", "Hz", "kHz", "bar", "mbar", "rpm", "krpm", "mm", "m", "m3", "ms", "m/s", "m3/s", "s", "min", "h", "Nm", "kg", "unit" };
        public readonly List<string> keyCharacters = new List<string>() { " ", ".", ",", ":", ";", "!", "?", "%", "/", "=", "+", "-", "_", "(", ")", "#", "\"", "&" };
        
        //The unit of the HMIData is  customized
        private Int32 unitCfgValueUnitCustomized = 64;
        //the unit of the HMIData is Standard
        private Int32 unitCfgValueUnitInStandardUnitList = 128;
        private Int32 unitCfgValueBitMapUnits = 192;
        //value of unit customization for the UI without any customized unitId
        private int unitCfgValueForDefaultUnit;

        #endregion

        #endregion

        #region Personalization PCDStatus

        /// <summary>
        /// Gets or sets the PCD state of the UI
        /// </summary>
        /// <value>current PCD state</value>
        public PCDState CurrentPCDState
        {
            get { return m_PcdState; }
            set { m_PcdState = value; }
        }
        #endregion

        #region Visibility properties

        /// <summary>
        /// Gets or sets the Visibility tree
        /// </summary>
        /// <value>tree view instance</value>
        public TreeView TreeHMIVisibility { get; set; }

        /// <summary>
        /// Gets or sets the List of shared Nodes
        /// </summary>
        /// <value>the shared list</value>
        public List<HMINode> SharedList
        {
            get { return m_SharedList; }
            set { m_SharedList = value; }
        }

        #endregion

        #region Menu Node properties

        /// <summary>
        /// The root node of the hmi My Menu Tree
        /// </summary>
        public List<HMINode> MenuList
        {
            get { return menuList; }
        }
        #endregion

        #region Parameter Manager Brick
        /// <summary>
        /// Gets Parameter manager
        /// </summary>
        public ParametersManagerBrick PMBrick
        {
            get
            {
                return pmBrick;
            }
        }

        #endregion

        #region parameters added to HMIData
        // adding parameters Added to this list to be used for the interpreter 
        /// <summary>
        /// The list of parameters added in parameter personalization menu
        /// </summary>
        public List<HMIData> ListOfPersonalizedParam { get; set; }

        #endregion

        #region personalized parameter properties
        
        public IAttribute OffSetRawValAttr { get; set; }
        
        public ATV32ParametersManager.ATV32ParametersManagerBrick Atv32PmBrick { get; set; }

        #endregion
        #region Parameter Personalization
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="kernel">Framework kernel instance</param>
        public PersonalisationHMIDataManager(IKernel kernel)
        {
            m_MyMenuList = new List<HMIData>();
            m_SharedList = new List<HMINode>();
            m_LeafList = new List<HMINode>();
            ListOfPersonalizedParam = new List<HMIData>();
            PersonalizedParamDico = new Dictionary<string, ParameterPersonalizationDetails>();
            PersonalizedParamsGroupList = new List<IGroup>();
            this.kernel = kernel;
            IList<IParameter> protectedparams = ParameterTool.GetGroup("ProtectableParamterList", kernel).GetParameters(); // gets all the list of protected parameters

            foreach (IParameter param in protectedparams)
            {
                string assocParam = param.GetAttribute(PersonalisationCte.GetAttributeHidden()).Parent.Id;
                assocParam = assocParam.Replace(UnderScoreProtect, "");
              
                if (!ProtectedParameters.Contains(assocParam))
                {
                    ProtectedParameters.Add(assocParam);
                }
            }
            
            string personalizedGrpId = "PersonalizationParam";
            ParameterPersonalizationDetails ppd = null;
            string parAddress = null;
                for (int paramcount = 0; paramcount < NumberOfParametersThatCanBePersonalized; paramcount++)
                {
                    ppd = new ParameterPersonalizationDetails();
                    IGroup parameterGroup = ParameterTool.GetGroup(personalizedGrpId + paramcount, kernel);
                    if (parameterGroup != null)
                    {
                        uint param = 0;
                        if (uint.TryParse(parameterGroup.GetParameter(ParamAddress).GetAttribute(Value).AsString(), out param))
                        {
                            ppd.ParamAddress = param;
                            parAddress = param.ToString();

                        }
                        ppd.CustomizedPrmLabel = parameterGroup.GetParameter(CustomizedPrmLabel).GetAttribute(Value).AsString().Trim('\0');

                        ppd.Divider = Convert.ToUInt16(parameterGroup.GetParameter(Divider).GetAttribute(Value).AsObject());

                        ppd.Multiplier = Convert.ToUInt16(parameterGroup.GetParameter(Multiplier).GetAttribute(Value).AsObject());

                        IAttribute offSetAttribute = parameterGroup.GetParameter(Offset).GetAttribute(Value);
                        if (OffSetRawValAttr == null)
                        {
                            OffSetRawValAttr = offSetAttribute;
                        }
                        short offsetInt = Convert.ToInt16(offSetAttribute.AsObject());

                        object[] res = null;
                       
                        if (offsetInt != 0)
                        {
                            res = kernel.ServicesManager.ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID,
                                ParametersManager.Services.PMServicesType.ApplyScaling, offSetAttribute, offsetInt.ToString());
                        }
                        double offset = 0;
                        if (res != null && res.Length != 0)
                        {
                            offset = Convert.ToDouble(res[0]);
                        }
                        ppd.Offset = offset;
                        String ucfg = parameterGroup.GetParameter(UnitCfg).GetAttribute(Value).AsString();
                        ppd.UnitCfg = ucfg;
                        Int16 ufgVal = 0;
                        Int16.TryParse(ucfg, out ufgVal);

                        string unit = parameterGroup.GetParameter(CustomizedPrmUint).GetAttribute(Value).AsString();
                        ppd.CustomizedPrmUint = unit.Trim('\0');
                        if (ufgVal == unitCfgValueUnitCustomized)
                        {
                            ppd.CustomizedPrmUint = unit.Trim('\0');
                            ppd.UnitType = UnitType.Customized;
                        }
                        else if (ufgVal >= unitCfgValueUnitInStandardUnitList)
                        {
                            int index = ufgVal - unitCfgValueUnitInStandardUnitList;
                            if (index < standardUnits.Count)
                            {
                                ppd.CustomizedPrmUint = standardUnits[index];
                            }
                            else
                            {
                                ppd.CustomizedPrmUint = string.Empty;
                            }
                            ppd.UnitType = UnitType.Standard;
                        }
                        else
                        {
                            ppd.UnitType = UnitType.Default;
                        }
                        ppd.IsValidated = true;
                        if (!string.IsNullOrEmpty(parAddress))
                        {
                            if((param > 0) && (!PersonalizedParamDico.ContainsKey(parAddress)))
                            {
                                PersonalizedParamDico.Add(parAddress, ppd);
                            }
                        }
                        PersonalizedParamsGroupList.Add(parameterGroup);
                    }
                }
            
            InitializeParameterManagerBrick();

            InitializeDeviceModel();     
                
        }
       
        #region Parameter Personalization Datastructures

        /// <summary>
        /// The personalized Parameters HmiData list
        /// </summary>

        // Personalized parameters HashTable
        public Dictionary<string, ParameterPersonalizationDetails> PersonalizedParamDico { get; set; }

        // Personalized parameters group list
        public IList<IGroup> PersonalizedParamsGroupList { get; set; }

        #endregion
        #region Parameter Personalization PCD 

        PCDState m_PcdState;

        #endregion
        /// <summary>
        /// Instantiates the device parameter manager bricks.
        /// </summary>
        private void InitializeParameterManagerBrick()
        {
            pmBrick = ParameterTool.GetParameterManager(kernel);
            Atv32PmBrick = pmBrick as ATV32ParametersManager.ATV32ParametersManagerBrick;
        }

        /// <summary>
        /// Instantiates the device model PM
        /// </summary>
        private void InitializeDeviceModel()
        {
            deviceModel = pmBrick.GetModel(_DEVICEPM_MODEL_ID);
        }

        #region Brick methods

        /// <summary>
        /// Clears the HmiData lists.
        /// </summary>
        public void Clear()
        {
            this.m_SharedList.Clear();
            this.m_LeafList.Clear();
            this.m_MyMenuList.Clear();
            this.ListOfPersonalizedParam.Clear();
        }

        /// <summary>
        /// Initializes Parameter target zone list if the zone already contains data.
        /// </summary>
        public void InitMyMenuParamList()
        {
           FieldParamListFromMyMenuList();            
        }

 

        /// <summary>
        /// Gets the Xml identifier associated with a rank of HMI wnter
        /// </summary>
        /// <param name="iValRank">the rank of HMI item</param>
        /// <param name="hidden">the visibility status of the HMI item</param>
        /// <returns>the xml identifier</returns>
        private string GetCodeFromRank(int iValRank, out bool hidden)
        {
            string sRes = string.Empty;
            hidden = false;
            IConfiguration HMIConfiguration = ParameterTool.GetConfiguration(PersonalisationCte.GetConfigurationHMI(), kernel);
            if (HMIConfiguration != null)
            {
                IAttribute attribute = null;
                IList<IParameter> paramList = HMIConfiguration.GetParameters();
                for (int i = 0; i < paramList.Count; i++)
                {
                    attribute = paramList[i].GetAttribute(PersonalisationCte.GetAttributeValRank());
                    if (attribute != null)
                    {
                        if (int.Parse(attribute.AsString()) == iValRank)
                        {
                            sRes = paramList[i].GetAttribute(PersonalisationCte.GetAttributeParamId()).AsString();
                            hidden = paramList[i].GetAttribute(PersonalisationCte.GetAttributeHidden()).AsBoolean();
                            break;
                        }
                    }
                }
            }

            return sRes;
        }

        /// <summary>
        /// Initializes the My menu target zone of the Param tabs
        /// </summary>
        public void FieldParamListFromMyMenuList()
        {
            IGroup tvMenuMyMenu = ParameterTool.GetGroup(PersonalisationCte.GetGroupTVMenuMyMenu(), kernel);
            if (tvMenuMyMenu != null)
            {
                tvMenuMyMenu.Clear();

                SortedDictionary<int, string> MyMenu = new SortedDictionary<int, string>();
                int iTestPlace = 100;
                string paramMyMenu;
                for (int i = 0; i < PersonalisationCte.GetMyMenuEntryMax(); i++)
                {
                    paramMyMenu = string.Format("{0}{1}", PersonalisationCte.GetHmiMenuEntry(), i);
                    int iRank = 0;
                    if (int.TryParse(ParameterTool.GetAttribute(PersonalisationCte.GetConfigurationMyMenuHMI(), paramMyMenu,
                                                                PersonalisationCte.GetAttributeMyMenu(),
                                                                kernel).AsString(), out iRank))
                    {
                        bool bhidden;
                        string ident = GetCodeFromRank(iRank, out bhidden);
                        if (ident != string.Empty)
                        {
                            bool bFoundInMenuList = false;
                            for (int j = 0; j < m_MyMenuList.Count; j++)
                            {
                                if ((m_MyMenuList[j].GetIdentName() == ident) && (!bhidden))
                                {
                                    MyMenu.Add(m_MyMenuList[j].GetMyMenuPos(), ident);
                                    bFoundInMenuList = true;
                                    break;
                                }
                            }
                            if ((!bFoundInMenuList) && (!bhidden))
                            {
                                MyMenu.Add(iTestPlace, ident);
                                iTestPlace++;
                            }
                        }
                    }
                }

                foreach (KeyValuePair<int, string> kvent in MyMenu)
                {
                    tvMenuMyMenu.AddParameter(ParameterTool.GetParameter(PersonalisationCte.GetConfigurationRAM(),
                                                                         kvent.Value, kernel), kvent.Value);
                }
            }
        }

        /// <summary>
        /// Builds the TreeView Visibility tree using the visibility group defined in the configuration file
        /// </summary>
        /// <returns> the root node of this view</returns>
        public HMINode Build()
        {
            this.m_SharedList.Clear();
            this.menuList.Clear();
            IGroup nodeGroup = ParameterTool.GetGroup(PersonalisationCte.GetGroupConfigurationTree(), kernel);
            if (nodeGroup != null)
            {
                // should not been used
                if (m_RootMyMenu != null)
                {
                    m_RootMyMenu = null;
                }
                // creates the tree root
                if (m_RootVisibilityNode != null)
                {
                    m_RootVisibilityNode = null;
                }

                m_RootVisibilityNode = FieldGroupNode(nodeGroup, null);
                //we precised auparavant that the tree is sorted accroding the treePos.
                //this root is used as root of map to know the hmi item associated with parameters
                Sort(m_RootVisibilityNode);
                m_LeafList.Clear();
                // gets pch value
                pcdValAttribute = ParameterTool.GetAttribute(PersonalisationCte.GetConfigurationRAM(), "PCD", Value, kernel);
                return m_RootVisibilityNode;
            }
            return null;

        }

        /// <summary>
        /// Reset PCDState from Attribute.
        /// </summary>
        /// <returns></returns>
        public PCDState UpdatePCDStateFromAttribute()
        {
            PCDState pcdState = PCDState.None;
            if (pcdValAttribute != null)
            {
                pcdState = (PCDState)(ushort)pcdValAttribute.AsObject();
                pcdValAttribute.ValueChanged -= new IAttributeValueChangedHandler(pcdValAttribute_ValueChanged);
                pcdValAttribute.ValueChanged += new IAttributeValueChangedHandler(pcdValAttribute_ValueChanged);
            }
            m_PcdState = pcdState;
            return m_PcdState;
        }

        /// <summary>
        /// Called when PCD state value is changed through Device Snychronization
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="attribute">Attribute whose value is changed</param>
        void pcdValAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            UpdatePCDStateFromAttribute();
        }

        /// <summary>
        /// Builds the TreeView MyMenu tree from the association between
        /// the parameters and the menu entries in the configuration file
        /// </summary>
        /// <returns>the Root node of this tree</returns>
        public HMINode BuildMyMenu()
        {
            IGroup MyMenuGroup = null;
            if ((MyMenuGroup = ParameterTool.GetGroup(PersonalisationCte.GetGroupMyMenu(), kernel)) != null)
            {
                IList<IParameter> param = null;
                m_RootMyMenu = m_RootVisibilityNode.FindHMI(PersonalisationCte.GetGroupFullConfigTree());
                if (m_RootMyMenu != null)
                {
                    m_RootVisibilityNode.Nodes.Remove(m_RootMyMenu);
                }

                if ((param = MyMenuGroup.GetParameters()) != null)
                {
                    int iPlace = 0;
                    foreach (IParameter var in param)
                    {
                        IExtendedAttribute attr = null;
                        if ((attr = var.GetAttribute(PersonalisationCte.GetAttributeMyMenu())) != null)
                        {
                            HMINode HMI = null;
                            if (!string.IsNullOrEmpty((attr.AsString())))
                            {
                                int iid = 0;
                                if (int.TryParse((attr.AsString()), out iid))
                                {
                                    if (m_RootMyMenu != null && (HMI = m_RootMyMenu.FindHMI(iid)) != null)
                                    {
                                        HMIData dat = HMI.ParamStatusPty;
                                        dat.AddInMyMenu(iPlace++);
                                        m_MyMenuList.Add(dat);
                                    }
                                }
                            }
                        }
                    }
                }
                return m_RootMyMenu;

            }
            return null;
        }

 
        public HMINode BuildParametersTabTreeViewMenu()
        {
            // builds the parameters tree from HMI Configuration (order, hidden)
            IGroup configTabs = ParameterTool.GetGroup(PersonalisationCte.GetGroupConfigurationTree(), kernel);
            IGroup monitoringTabs = ParameterTool.GetGroup(@"HmiMenu_V0_MenuMonitoring", kernel);
            if (configTabs != null)
            {
                if (m_RootParameters != null)
                {
                    m_RootParameters = null;
                }
                //fields the m_TreeView; its nodes are kept out of the visibility tree's shared list
                List<HMINode> visibilitySharedList = new List<HMINode>(m_SharedList);
                m_RootParameters = FieldGroupNode(configTabs, null);
                HMINode Monitoring = FieldGroupNode(monitoringTabs, null);
                m_SharedList = visibilitySharedList;
                m_RootParameters.Nodes.Add(Monitoring);
                MapPersonalizedParameterAddressToParameters(m_RootParameters);
                UpdateParameterMenuPositionForParameterTab();
                //we precised auparavant that the tree is sorted accroding the treePos.
                //this root is used as root of map to know the hmi item associated with parameters
                Sort(m_RootParameters);

                return m_RootParameters;
            }
            return null;
        }
        
        /// <summary>
        /// binding the personalized parameter list with the Hmindata
        /// </summary>
        /// <param name="Parent">Root node hold the HMi including monitoring and configuration tabs</param>
        private void MapPersonalizedParameterAddressToParameters(HMINode Parent)
        {
            HMINode hmiNode = null;
            
            double val;
            for (int i = 0; i < Parent.Nodes.Count; i++)
            {
                hmiNode = (HMINode)Parent.Nodes[i];
                if (!hmiNode.ParamStatusPty.IsMenu())
                {
                    if (hmiNode.ParamStatusPty.GetParameterAddress()>0)
                    {
                        uint adress = hmiNode.ParamStatusPty.GetParameterAddress();
                        if (((adress > 0)) && PersonalizedParamDico.ContainsKey(adress.ToString()))
                        {
                            PersonalizedParamDico[adress.ToString()].ParamId = hmiNode.ParamStatusPty.GetIdentName();
                            if (double.TryParse(hmiNode.ParamStatusPty.GetParameterCurrentValue(kernel).ToString(), out val))
                            {
                                PersonalizedParamDico[adress.ToString()].ParameterCurrentValue = val;
                            }
                            PersonalizedParamDico[adress.ToString()].Parameter = hmiNode.ParamStatusPty.Param;
                            if (!ListOfPersonalizedParam.Contains(hmiNode.ParamStatusPty))
                            {
                                ListOfPersonalizedParam.Add(hmiNode.ParamStatusPty);
                                ParameterPersonalizationDetails ppd = PersonalizedParamDico[adress.ToString()];
                                ppd.ParamResultValue = ppd.ParameterCurrentValue*ppd.Multiplier / ppd.Divider + ppd.Offset;
                            }
                        }
                    }
                }
                //parse all it childs in deep
                MapPersonalizedParameterAddressToParameters(hmiNode);
            }

        }

        /// <summary>
        /// sorts the tree using the tree position and recursively its children
        /// the position is an integer defined in the configuration file
        /// </summary>
        /// <param name="Parent">Node to parse</param>
        private void Sort(HMINode Parent)
        {
            List<HMINode> sorted = new List<HMINode>();
            HMINode Node = null;

            if (Parent.ParamStatusPty.IsMenu() && Parent.Parent != null)
            {
                menuList.Add(Parent);
            }
            //sort Visibility Tree
            for (int i = 0; i < Parent.Nodes.Count; i++)
            {
                Node = Parent.Nodes[i] as HMINode;
               
                int iPos = -1;
                for (int j = 0; j < sorted.Count; j++)
                {
                    if (Node.GetTreePosition() < sorted[j].GetTreePosition())
                    {                     
                        iPos = j;
                        break;
                    }
                }
                if (iPos != -1)
                {
                    sorted.Insert(iPos, Node);
                }
                else
                {
                    sorted.Add(Node);
                }

            }

            Parent.Nodes.Clear();

            for (int i = 0; i < sorted.Count; i++)
            {
                Parent.Nodes.Add(sorted[i]);
            }

            for (int i = 0; i < Parent.Nodes.Count; i++)
            {
                Sort(Parent.Nodes[i] as HMINode);
            }

        }
        #endregion
        #region Apply and Cancel methods
        /// <summary>
        /// Called when OK button is pressed by the user
        /// </summary>
        public void Apply()
        {
            SaveNodeVisibilityStatus(m_RootVisibilityNode);
            foreach (HMIData var in m_MyMenuList)
            {
                SaveMyMenuPosition(var);
            }
            // updates the list of My Menu element
            for (int j = m_MyMenuList.Count; j < PersonalisationCte.GetMyMenuEntryMax(); j++)
            {
                ResetMyMenuEntry(j);
            }
            //resets the MyMenu parameter group				
            FieldParamListFromMyMenuList();

            ushort value = (ushort) CurrentPCDState;
            pcdValAttribute.ValueChanged -= new IAttributeValueChangedHandler(pcdValAttribute_ValueChanged);
            pcdValAttribute.ChangeFrom(this, value);

            ParameterTool.SaveDataModel(kernel);
        }

        /// <summary>
        /// Called when Cancel button is pressed by the user
        /// </summary>
        public void Cancel()
        {
        }

        #endregion
        #region private Methods
        /// <summary>
        /// Recursive function building the HMI items of the visibility tree using the nodes of the configuration file
        /// </summary>
        /// <param name="NodeGrp">the configuration file node to create</param>
        /// <param name="Parent">the parent node of visibility tree</param>
        /// <returns>the parent node</returns>

        public HMINode FieldGroupNode(IGroup NodeGrp, HMINode Parent)
        {
            HMINode Node = new HMINode(NodeGrp.Id);
            if (Parent != null)
            {
                Parent.Nodes.Add(Node);
            }
            else
            {
                Parent = Node;
            }

            IExtendedAttribute Groupattr = null;
            // add Remark from File : about the use of master parameter in menu
            // for sure will be better not to have group parameter identified as mother of a new parameter
            if ((Groupattr = NodeGrp.GetAttribute(PersonalisationCte.GetAttributeGroupMenuIdent())) != null)
            {// if have this attribut set means that the group is a motherParam
                string sTmpParam = NodeGrp.Id;
                string sParam = sTmpParam.Substring(sTmpParam.IndexOf('_') + 1);
                IParameter PrmStatus = ParameterTool.GetParameter(PersonalisationCte.GetConfigurationHMI(),
                                                                               sParam, kernel);
                Node.SetHMIParam(PrmStatus);// Link HMIElementData to the Node HmiData
                string Code = string.Empty;
                IAttribute attr = Groupattr.GetProperty("ParameterCode");
                if (attr != null)
                {
                    Code = attr.AsString();
                }
                Node.Text = Code + "( " + Groupattr.AsString() + " )";
                Node.NodeFont = new Font(SystemFonts.DefaultFont.FontFamily, SystemFonts.DefaultFont.Size, FontStyle.Bold);
                Node.Tag = Node.ParamStatusPty;
            }
            IList<IParameter> param = null;
            if ((param = NodeGrp.GetParameters()) != null)
            {
                foreach (IParameter param1 in param)
                {
                    //search the associated attribute with the xml identifier
                    IExtendedAttribute Paramattr = null;
                    bool isParamProtected = false;
                    HMINode node = new HMINode("Default");

                    // if parameter is cross-checked with the Protected parameter list
                    if ((Paramattr = param1.GetAttribute(PersonalisationCte.GetAttributeIdentHMI())) != null)// if the parameter have hmi Id defined we look if it's in the protected parameter list
                    {
                        IParameter paramRam = ParameterTool.GetParameter(PersonalisationCte.GetConfigurationRAM(), Paramattr.AsString(), kernel);
                        
                        if (ProtectedParameters.Contains(paramRam.Id))
                        {
                            isParamProtected =true;
                            node.SetHMIParam(param1);
                            node.Tag = node.ParamStatusPty;
                            node.SetParameters(ParameterTool.GetParameter(PersonalisationCte.GetConfigurationConf0(),
                                Paramattr.AsString(), kernel));
                            node.Text = HMIData.BuildMyMenuText(node.ParamStatusPty);

                            CheckSharedElement(node);
                        }
                    }
                    if (isParamProtected)
                    {
                        Node.Nodes.Add(node);
                    }

                }
            } // if (param = NodeGrp.GetParameters()) != null)

            IList<IGroup> grps = null;
            if ((grps = NodeGrp.GetSubgroups()) != null)
            {
                foreach (IGroup grp1 in grps)
                {
                    FieldGroupNode(grp1, Node);
                }
            }

            return Parent;
        }

        #region Hmidata manipulation methods

        /// <summary>
        /// Indicates if iPos is a valid element of the My Menu tree pannel
        /// </summary>
        /// <param name="iPos"> the position to test</param>
        public bool IsValidPos(int iPos)
        {
            return (iPos >= 0 && iPos < m_MyMenuList.Count);
        }

        /// <summary>
        /// Swaps the elements of index iSwapPos1 and iSwapPos2 in the My Menu tree pannel
        /// </summary>
        /// <param name="iSwapPos1">first element position</param>
        /// <param name="iSwapPos2">second element position</param>
        /// <returns>true is the operation has succeeded otherwise false</returns>
        public bool SwapMyMenuElement(int iSwapPos1, int iSwapPos2)
        {
            if (IsValidPos(iSwapPos1) && IsValidPos(iSwapPos2))
            {
                HMIData Data1 = null;
                HMIData Data2 = null;
                if ((Data1 = GetMyMenuParam(iSwapPos1)) != null)
                {
                    if ((Data2 = GetMyMenuParam(iSwapPos2)) != null)
                    {
                        Data1.AddInMyMenu(iSwapPos2);
                        Data2.AddInMyMenu(iSwapPos1);
                        m_MyMenuList.RemoveAt(iSwapPos2);
                        m_MyMenuList.Insert(iSwapPos2, Data1);
                        m_MyMenuList.RemoveAt(iSwapPos1);
                        m_MyMenuList.Insert(iSwapPos1, Data2);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// adds an Hmi item in the My Menu tree pannel
        /// </summary>
        /// <param name="Param">Hmi item to add</param>
        /// <param name="iMyMenuPos">position where the Hmi item must be placed</param>
        /// <returns>true if the operation has succeeded, otherwise false</returns>
        public bool Add(HMIData Param, int iMyMenuPos)
        {
            if (!Param.IsMenu() && !m_MyMenuList.Contains(Param) && ((m_MyMenuList.Count) < PersonalisationCte.GetMyMenuEntryMax()))
            {
                Param.AddInMyMenu(iMyMenuPos);
                m_MyMenuList.Add(Param);
                return true;
            }
            return false;
        }


        /// <summary>
        /// adds an HmiData to the target zone in parameter tab.
        /// </summary>
        /// <param name="Param">the hmi item to add in the For Hmi Panel</param>
        /// <returns>true if the operation as succeeded otherwise false</returns>
        public bool AddToParameterTabTargetZone(HMIData Param, int iMyMenuPos)
        {           
           
            if (!Param.IsMenu() && !ListOfPersonalizedParam.Contains(Param) && (ListOfPersonalizedParam.Count < NumberOfParametersThatCanBePersonalized))
            {
                //and in case you add it back you load the modification of the user
                double val;
                ParameterPersonalizationDetails ppd = new ParameterPersonalizationDetails();
                ppd.CustomizedPrmLabel = Param.GetShortLabel();
                ppd.CustomizedPrmUint = Param.GetUnitLabel();
                ppd.Divider = 1;
                ppd.Multiplier = 1;
                ppd.Offset = 0;
                ppd.ParamAddress = Param.GetParameterAddress();
                if (double.TryParse(Param.GetParameterCurrentValue(kernel).ToString(), out val))
                {
                    ppd.ParameterCurrentValue = val;
                    ppd.ParamResultValue = val;
                }
                ppd.ParamId = Param.GetIdentName();
                ppd.Parameter = Param.Param;
                ppd.IsValidated = false;
                string key = Param.GetParameterAddress().ToString();
                // Need to update the index as the data along with the Parameter Address is fethced from HMIData and updated in datastructures
                Param.UpdateParameterMenuPositionOnAdd(iMyMenuPos);
                //Check if element is already present in dictionary 
                if (!PersonalizedParamDico.ContainsKey(key))
                {
                    PersonalizedParamDico.Add(key, ppd);
                    ListOfPersonalizedParam.Add(Param);
                }
               
                return true;
            }
           
            return false;
        }

        /// <summary>
        /// Removes a list of hmi elements from the My Menu tree pannel
        /// </summary>
        /// <param name="ListData">list of position of the elemetns to remove</param>
        public void Remove(List<int> ListData)
        {
            HMIData Data = null;
            ListData.Sort();
            foreach (int var in ListData)
            {
                if ((Data = GetMyMenuParam(var)) != null)
                {
                    Data.RemoveFromMyMenu();
                    m_MyMenuList.Remove(Data);
                }
            }
            UpdateMyMenuPositions();
        }

        /// <summary>
        /// Removes a set of hmi elements contained inthe target zone of the parameters tab
        /// </summary>
        /// <param name="ListData">list of position of the elements to remove</param>
        public void RemoveFromParameterTabTargetZone(List<int> ListData)
        {
            HMIData Data = null;
            ListData.Sort();
            foreach (int var in ListData)
            {
                if ((Data = GetPersonalizedParam(var)) != null)
                {
                   int paramAdd= Convert.ToInt32(Data.Param.GetAttribute("mbAddress").AsObject());
                    if (PersonalizedParamDico.ContainsKey(paramAdd.ToString()))
                    {
                        PersonalizedParamDico.Remove(paramAdd.ToString());
                        UpdatePersonalizedParameterOnRemove(paramAdd);
                    }
                   if (ListOfPersonalizedParam.Contains(Data))
                    {
                        ListOfPersonalizedParam.Remove(Data);
                    }
                    Data.UpdateParameterMenuPositionOnRemove(var);
                }
            }
            UpdateParameterMenuPositionForParameterTab();
        }


        /// <summary>
        /// Update all the elements menu rank in My Menu entry list after a suppression
        /// </summary>
        private void UpdateMyMenuPositions()
        {
            int count = 0;
            foreach (HMIData var in this.m_MyMenuList)
            {
                var.AddInMyMenu(count++);
            }
        }

        /// <summary>
        /// Updates all the elements index in the parameter target zone list after a suppression
        /// </summary>
        private void UpdateParameterMenuPositionForParameterTab()
        {
            int count = 0;
            foreach (HMIData var in this.ListOfPersonalizedParam)
            {
                var.AddInMyMenu(count++);
            }
        }

        /// <summary>
        /// clears the My Menu list updating as well the visibility status of all hmi tiems
        /// </summary>
        private void ClearMyMenuList()
        {
            for (int i = 0; i < (m_MyMenuList.Count); i++)
            {
                m_MyMenuList[i].RemoveFromMyMenu();
            }
            m_MyMenuList.Clear();
            UpdateMyMenuPositions();
        }

        /// <summary>
        /// Removes a HmiData from the My Menu tree pannel and updates the visibility status of the hmi item
        /// </summary>
        /// <param name="MyMenuItem"> the hmi item to remove</param>
        private void Remove(HMIData MyMenuItem)
        {
            MyMenuItem.RemoveFromMyMenu();
            m_MyMenuList.Remove(MyMenuItem);
            UpdateMyMenuPositions();
        }

        /// <summary>
        /// gets all the hmi items of the MyMenu List
        /// </summary>
        /// <returns>list of HmiData of My Menu tree pannel</returns>
        public List<HMIData> GetMyMenuList()
        {
            return m_MyMenuList;
        }

        /// <summary>
        /// gets all the hmi items of the parameter target zone panel
        /// </summary>
        /// <returns>list of HmiData of for Hmi pannel</returns>
        public List<HMIData> GetPersonalizedParametersList()
        {
            return this.ListOfPersonalizedParam;
        }

        /// <summary>
        /// Removes all hmi item of MyMenu List
        /// </summary>
        public void RemoveAll()
        {
            foreach (HMIData MyMenu in m_MyMenuList)
            {
                MyMenu.RemoveFromMyMenu();
            }
            m_MyMenuList.Clear();
        }
        /// <summary>
        /// searches an element in the MyMenu List using its position
        /// </summary>
        /// <param name="iIdent">the position of the Hmi Data target</param>
        /// <returns>the HmiData found otherwise null</returns>
        private HMIData GetMyMenuParam(int iIdent)
        {
            foreach (HMIData var in this.m_MyMenuList)
            {
                if (var.GetMyMenuPos() == iIdent)
                {
                    return var;
                }
            }
            return null;
        }

        /// <summary>
        /// searches an element in the Personalized Param List using its position
        /// </summary>
        /// <param name="iIdent">the position of the Hmi Data target</param>
        /// <returns>the HmiData found otherwise null</returns>
        public HMIData GetPersonalizedParam(int iIdent)
        {
            foreach (HMIData var in this.ListOfPersonalizedParam)
            {
                if (var.GetMyMenuPos() == iIdent)
                {
                    return var;
                }
            }
            return null;
        }

        #endregion
        #region Brick Managing methods

        /// <summary>
        /// Update the parameters, managed  by the PM to hold the visibility,
        /// from data from the node.
        /// </summary>
        /// <param name="Node">the start visibility tree</param>
        private void SaveNodeVisibilityStatus(HMINode Node)
        {
            SaveVisibilityForDataHMI(Node.ParamStatusPty);
            HMINode newNode = null;
            for (int i = 0; i < Node.Nodes.Count; i++)
            {
                newNode = Node.Nodes[i] as HMINode;
                SaveNodeVisibilityStatus(newNode);
            }
        }

        private void ProcessNodeHandle(object node)
        {
            HMINode Node = (HMINode)node;
            SaveNodeVisibilityStatus(Node);
        }

        /// <summary>
        /// Update the  parameters, managed  by the PM to hold the visibility, from the HMiData.
        /// </summary>
        /// <param name="hmiData">the Hmi item of the visibility tree</param>
        private void SaveVisibilityForDataHMI(HMIData hmiData)
        {
            IParameter param = null;
            if ((param = ParameterTool.GetParameter(PersonalisationCte.GetConfigurationHMI(), hmiData.GetHMIIdentName(), this.pmBrick)) != null)
            {
                param.GetAttribute(PersonalisationCte.GetAttributeHidden()).ChangeFromString(this, hmiData.IsHidden().ToString());
            }

            // if it's not a menu it can be protected : menu or master  parameter don't have the protection suffix.
            if (!hmiData.IsMenu())// protection have to point the same parameter than visibiity
            {
                string ProtectionParamId = hmiData.GetIdentName() + UnderScoreProtect;
                if ((param = ParameterTool.GetParameter(PersonalisationCte.HMI_PROTECTED_PARAMETERS,
                                                        ProtectionParamId, this.pmBrick)) != null)
                {
                    param.GetAttribute(PersonalisationCte.GetAttributeHidden()).ChangeFromString(this,
                                                                                                               hmiData
                                                                                                                   .IsHidden()
                                                                                                                   .ToString());
                }
            }
        }

        /// <summary>
        /// Update the My Menu position parameter with the association between the My Menu entry and the parameter index.
        /// </summary>
        /// <param name="hmiData">the Hmi item associated with the entry</param>
        private void SaveMyMenuPosition(HMIData hmiData)
        {
            IParameter param = null;
            string paramMyMenu = string.Format("{0}{1}", PersonalisationCte.GetHmiMenuEntry(), hmiData.GetMyMenuPos());
            if ((param = ParameterTool.GetParameter(PersonalisationCte.GetConfigurationMyMenuHMI(),
                                                    paramMyMenu, kernel)) != null)
            {
                param.GetAttribute(PersonalisationCte.GetAttributeMyMenu()).ChangeFromString(this,
                                                                                                           hmiData.GetRank
                                                                                                               ().
                                                                                                               ToString());
            }
        }

        /// <summary>
        /// Resets the My Menu position parameter the specified my menu entry.
        /// </summary>
        /// <param name="iPosition">the My Menu entry to reset</param>
        private void ResetMyMenuEntry(int iPosition)
        {
            IParameter param;

            var myMenuKey = string.Format("{0}{1}", PersonalisationCte.GetHmiMenuEntry(), iPosition);

            param = ParameterTool.GetParameter(PersonalisationCte.GetConfigurationMyMenuHMI(), myMenuKey, kernel);

            if (param != null)
            {
                param.GetAttribute(PersonalisationCte.GetAttributeMyMenu()).ChangeFromString(this, "");
            }
        }

        #endregion
        #region Shared Implementation

        /// <summary>
        /// gets the list of shared nodes associated with the tree item checked the name of the item must be xml id
        /// </summary>
        /// <param name="CheckedNode">the item checked</param>
        /// <returns>the list of item containing the sharable item in visibility tree</returns>
        public List<HMINode> GetSharedItems(HMINode CheckedNode)
        {
            List<HMINode> lRes = new List<HMINode>();
            foreach (HMINode Node in this.m_SharedList)
            {
                if (Node.CanBeShared(CheckedNode.ParamStatusPty.GetIdentName()) && Node != CheckedNode)
                {
                    lRes.Add(Node);
                }
            }
            return lRes;
        }

        /// <summary>
        /// indicates if the node added in visibility is a new shared node
        /// </summary>
        /// <param name="Node"> the node to test</param>
        private void CheckSharedElement(HMINode Node)
        {
            string sIdentName = Node.ParamStatusPty.GetIdentName();
            bool bFound = false;
            foreach (HMINode Leaf in this.m_LeafList)
            {
                if (Leaf.CanBeShared(sIdentName))
                {
                    bFound = true;
                    if (!Leaf.IsShared())
                    {
                        Leaf.SetShared(true);
                        m_SharedList.Add(Leaf);
                    }
                }
            }
            if (bFound)
            {
                Node.SetShared(true);
                m_SharedList.Add(Node);
            }
            m_LeafList.Add(Node);
        }


        #endregion

        #region methods having an impact on all the tree hierarchy

        /// <summary>
        /// Hide the visibility of an hmi item and all it childs recursively
        /// </summary>
        /// <param name="Node">the first node to hide</param>
        public void Hide(HMINode Node)
        {
            if (Node.ParamStatusPty.IsInMyMenu())
            {
                Remove(Node.ParamStatusPty);
            }
            if (!Node.ParamStatusPty.IsHidden())
            {
                Node.SetInvisibleAspect(false);
                if (Node.IsShared())
                {
                    List<HMINode> ShareNodes = null;
                    if ((ShareNodes = GetSharedItems(Node)) != null)
                    {
                        foreach (HMINode Child in ShareNodes)
                        {
                            Hide(Child);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hide all the child items of the visibility tree.
        /// </summary>
        public void HideAll()
        {
            m_RootVisibilityNode.SetInvisibleAspect(true);
            ClearMyMenuList();
        }

        /// <summary>
        /// Shows all parents nodes visibilty aspect of the specified node. In case of menu must be show, with recursivity (
        /// Show child menus)
        /// </summary>
        /// <param name="Node">The node.</param>
        public void Show(HMINode Node)
        {
            if (Node.ParamStatusPty.IsMenu())
            {
                Node.SetVisibleAspect(true);
            }
            else
            {
                Node.SetVisibleAspect(false);
            }

            HMINode ParentNode = Node;
            while (ParentNode.Parent is HMINode)
            {
                ParentNode = (HMINode)ParentNode.Parent;
                ParentNode.ParamStatusPty.Hide = false;
            }
        }

        /// <summary>
        /// Shows all children items of the visibility tree
        /// </summary>
        public void ShowAll()
        {
            m_RootVisibilityNode.SetVisibleAspect(true);
        }

        #endregion

        /// <summary>
        /// Downloads the configuration.
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        public static void DownloadConfiguration(IKernel kernel)
        {
            int iNumberDataProvisioned = 4;
            int iNumberFields = 3;
            int iNumberConfigFile = 2;

            byte[] data = new byte[iNumberDataProvisioned * iNumberFields * iNumberConfigFile];
            byte[] parameterGroupFileOffset = new byte[iNumberFields];

            parameterGroupFileOffset[0] = 18;
            parameterGroupFileOffset[1] = 19;
            parameterGroupFileOffset[2] = 23;

            int index = 0;
            for (byte j = 0; j < iNumberFields; j++)
            {
                for (byte i = 0; i < iNumberConfigFile; i++)
                {
                    data[index++] = 0;
                    data[index++] = 0;
                    data[index++] = parameterGroupFileOffset[j];
                    data[index++] = i;
                }
            }

            DownloadFileService.DownloadFiles(data, kernel);
        }

        /// <summary>
        /// Determines whether My Menu List is full.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the My Menu List is full; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsMyMenuListFull()
        {
            return (m_MyMenuList.Count >= PersonalisationCte.GetMyMenuEntryMax());
        }

        /// <summary>
        /// Is personalized param list full.
        /// </summary>
        /// <returns></returns>
        internal bool IsPersonalizedParamListFull()
        {
            return (ListOfPersonalizedParam.Count >= NumberOfParametersThatCanBePersonalized);
        }

        /// <summary>
        /// Determines whether all the personalized parameters are validated by the user.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if all the personalized parameters are validated; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsAllPersonalizedParametersAreValidated()
        {
            bool isValidated = true;
            foreach (KeyValuePair<string, ParameterPersonalizationDetails> entry in PersonalizedParamDico)
            {
                if (!entry.Value.IsValidated)
                {
                    isValidated = false;
                    break;
                }
            }
            return isValidated;
        }

        /// <summary>
        /// Updates the personalized parameters in personaliztion group.
        /// </summary>
        internal void UpdatePersonalizedParameters()
        {
            int noOfUpddatedParameters = 0;
            byte ufgVal = (byte)unitCfgValueUnitCustomized;
            IList<IGroup> personalizedParameters = PersonalizedParamsGroupList;
            for (int paramcount = 0; paramcount < NumberOfParametersThatCanBePersonalized; paramcount++)
            {
                personalizedParameters[paramcount].GetParameter(ParamAddress).GetAttribute(Value).ChangeFrom(this, 0);
                personalizedParameters[paramcount].GetParameter(CustomizedPrmLabel).GetAttribute(Value).ChangeFrom(this, string.Empty);
                personalizedParameters[paramcount].GetParameter(CustomizedPrmUint).GetAttribute(Value).ChangeFrom(this, string.Empty);
                personalizedParameters[paramcount].GetParameter(Divider).GetAttribute(Value).ChangeFrom(this, 1);
                personalizedParameters[paramcount].GetParameter(Multiplier).GetAttribute(Value).ChangeFrom(this, 1);
                personalizedParameters[paramcount].GetParameter(Offset).GetAttribute(Value).ChangeFrom(this, 0);
                ufgVal = 0;
                personalizedParameters[paramcount].GetParameter(UnitCfg).GetAttribute(Value).ChangeFrom(this, ufgVal);

            }

            foreach (KeyValuePair<string, ParameterPersonalizationDetails> entry in PersonalizedParamDico)
            {
                if (noOfUpddatedParameters >= NumberOfParametersThatCanBePersonalized)
                {
                    return;
                }

                if (entry.Value != null && entry.Value.IsValidated)
                {
                    ushort addr = Convert.ToUInt16(entry.Value.ParamAddress.ToString());
                    String LabelValue = entry.Value.CustomizedPrmLabel;
                    String UnitValue = entry.Value.CustomizedPrmUint != null ? entry.Value.CustomizedPrmUint : "";
                    string sUnitLabel = string.Empty;
                    string sShortLabel = string.Empty;
                    IParameter param = entry.Value.Parameter;

                    if (param != null)
                    {
                        IExtendedAttribute unitLabelAttr = param.GetAttribute(UnitLabel);
                        if (unitLabelAttr != null)
                        {
                            sUnitLabel = unitLabelAttr.AsString();
                        }
                        IExtendedAttribute shortLabelAttr = param.GetAttribute(ShortLabel);
                        if (shortLabelAttr != null && shortLabelAttr.AsString().Equals(LabelValue))
                        {
                            LabelValue = string.Empty;
                        }
                    }
                    personalizedParameters[noOfUpddatedParameters].GetParameter(ParamAddress).GetAttribute(Value).ChangeFrom(this, addr);
                    personalizedParameters[noOfUpddatedParameters].GetParameter(CustomizedPrmLabel).GetAttribute(Value).ChangeFrom(this, LabelValue);
                    personalizedParameters[noOfUpddatedParameters].GetParameter(CustomizedPrmUint).GetAttribute(Value).ChangeFrom(this, UnitValue);
                    personalizedParameters[noOfUpddatedParameters].GetParameter(Divider).GetAttribute(Value).ChangeFrom(this, entry.Value.Divider);
                    personalizedParameters[noOfUpddatedParameters].GetParameter(Multiplier).GetAttribute(Value).ChangeFrom(this, entry.Value.Multiplier);
                    if (entry.Value.Offset != 0 && OffSetRawValAttr != null)
                    {
                        string offsetDisplayValue = entry.Value.Offset.ToString();
                       
                        string offsetRealValue = Atv32PmBrick.TransformDisplayedValueToRealValue(OffSetRawValAttr, offsetDisplayValue);
                        short realOffsetVal= 0;
                        if (short.TryParse(offsetRealValue, out realOffsetVal))
                        {
                            entry.Value.OffsetRawValue = realOffsetVal;
                        }
                    }
                     personalizedParameters[noOfUpddatedParameters].GetParameter(Offset).GetAttribute(Value).ChangeFrom(this, entry.Value.OffsetRawValue);
                    ufgVal = (byte)unitCfgValueUnitCustomized;
                    if (standardUnits.Contains(UnitValue))
                    {
                        int index = standardUnits.IndexOf(UnitValue);
                        ufgVal = (byte)(unitCfgValueUnitInStandardUnitList + index);
                    }
                    else if (UnitValue == string.Empty)
                    {
                        ufgVal = (byte)unitCfgValueUnitInStandardUnitList; // the unit value is made empty
                    }

                    if (UnitValue.Equals(sUnitLabel))
                    {
                        ufgVal = (byte)unitCfgValueForDefaultUnit;
                    }

                    personalizedParameters[noOfUpddatedParameters].GetParameter(UnitCfg).GetAttribute(Value).ChangeFrom(this, ufgVal);
                    noOfUpddatedParameters++;

                }
            }
        }

        /// <summary>
        /// Updates the personalized parameter proriorities on parameter remove.
        /// </summary>
        /// <param name="parameterAddress">The parameter address of the parameter which is removed.</param>
        internal void UpdatePersonalizedParameterOnRemove(int parameterAddress)
        {
            foreach (IGroup group in PersonalizedParamsGroupList)
            {
                ushort addr = 0;
                String emptyValue = string.Empty;
                int unitVal = 1;
                int offsetVal = 0;

                if (group.GetParameter(ParamAddress).GetAttribute(Value).ToString() == parameterAddress.ToString())
                {
                    group.GetParameter(ParamAddress).GetAttribute(Value).ChangeFrom(this, addr);
                    group.GetParameter(CustomizedPrmLabel).GetAttribute(Value).ChangeFrom(this, emptyValue);
                    group.GetParameter(CustomizedPrmUint).GetAttribute(Value).ChangeFrom(this, emptyValue);
                    group.GetParameter(Divider).GetAttribute(Value).ChangeFrom(this, unitVal);
                    group.GetParameter(Multiplier).GetAttribute(Value).ChangeFrom(this, unitVal);
                    group.GetParameter(Offset).GetAttribute(Value).ChangeFrom(this, offsetVal);
                }
            }
        }

        /// <summary>
        /// Updates the personalized parameters on removing all the parameters.
        /// </summary>
        internal void UpdatePersonalizedParametersOnRemoveAll()
        {

            foreach (IGroup group in PersonalizedParamsGroupList)
            {
                ushort addr = 0;
                String emptyValue = string.Empty;
                int unitVal = 1;
                int offsetVal = 0;

                group.GetParameter(ParamAddress).GetAttribute(Value).ChangeFrom(this, addr);
                group.GetParameter(CustomizedPrmLabel).GetAttribute(Value).ChangeFrom(this, emptyValue);
                group.GetParameter(CustomizedPrmUint).GetAttribute(Value).ChangeFrom(this, emptyValue);
                group.GetParameter(Divider).GetAttribute(Value).ChangeFrom(this, unitVal);
                group.GetParameter(Multiplier).GetAttribute(Value).ChangeFrom(this, unitVal);
                group.GetParameter(Offset).GetAttribute(Value).ChangeFrom(this, offsetVal);
            }
        }
        #endregion
        #endregion
    }
}
