using System.Collections.Generic;

namespace ATV32Personalisation
{
    public class PersonalisationCte
    {
        #region Constants
        public static string HMI_PROTECTED_PARAMETERS = "HMI_PROTECTED_PARAMETERS";

        private const int cteMyMenuEntryMax = 25;
        private const string cteUnknown = "Unknown attribute !!";
        private const string cteAttributeHidden = "Hidden" ;             // bolean attribute, defines parameter visibility
        private const string cteAttributeRank = "ValRank";              // int attribute, defines parameter rank
        private const string cteAttributeMyMenu = "HmiEntryId";          // string attribute, link HMI config to My Menu config
        private const string cteAttributeParamId = "ParamIdRef";         // int attribute, defines parameter unique id
        private const string cteAttributeTreePosition = "TreePosition";    // int attribute, defines parameter position in the tree
        private const string cteAttributeIdentHMI = "ParamIdRef";        // int attribute, string attribute that link HMI config with parameters
        private const string cteAttributeGroupMenuIdent = "GroupName";   // int attribute, string attribute that link a group item name to a ParameterIdent
        private const string cteAttributeShortLabel = "ShortLabel";   // string attribute, parameter short label
        private const string ctePropertyDesc = "Description";      // string attribute, parameter long label
        private const string cteAttributeMenuNodeName = "LongLabel";     // string attribute, group name

        private const string cteMenuTemplate = "hmi menu";
        private const string cteConfigurationHMI = "HMI_CONF";
        private const string cteConfigurationHMI1 = "HMI_CONF1";
        private const string cteConfigurationMyMenuHMI = "HMI_CONF_MYMENU";
        private const string cteGroupFullConfigTree = "V0_FullMenu";          // Menu group in HMI configuration
        private const string cteGroupConfigurationTree = "HmiMenu_V0_ConfigurationMenu";          // Menu group in HMI configuration
        private const string cteHmiMenuEntry = "HMI_ENTRY_";             // base string of item name (parameter name is after)
        private const string cteGroupMyMenu = "HmiMenu_BasicConfiguration";          // My Menu group in HMI configuration
        private const string cteTVMenuMyMenuGroup = "ParametersListDataSources.TVMenu.MyMenu";     

        // Parameters Manager Configuration values
        private const string cteConfRam = "RAM";    // view without saving
        private const string cteConfigurationConf0 = "RAM";   // this is a customer configuration, it is not the default one (Factory)

        public static string GetGroupTVMenuMyMenu()
        {
            return PersonalisationCte.cteTVMenuMyMenuGroup;
        }

        public static string GetConfigurationRAM()
        {
            return PersonalisationCte.cteConfRam;
        }
        #endregion

        #region Access method
        public static int GetMyMenuEntryMax()
        {
            return cteMyMenuEntryMax;
        }

        public static string GetPropertyDesc()
        {
            return ctePropertyDesc;
        }

        public static string GetAttributeShortLabel()
        {
            return cteAttributeShortLabel;
        }

        public static string GetAttributeValRank()
        {
            return cteAttributeRank;
        }

        public static string GetAttributeTreePosition()
        {
            return cteAttributeTreePosition;
        }

        public static string GetAttributeParamId()
        {
            return PersonalisationCte.cteAttributeParamId;
        }

        public static string GetConfigurationConf0()
        {
            return cteConfigurationConf0;
        }

        public static string GetConfigurationHMIFromFile(string strFileName)
        {
            if (string.IsNullOrEmpty(strFileName))
                return cteUnknown;
            // HMI_CONF or HMI_CONF1
            if (strFileName[strFileName.Length - 1] == '2')
                return cteConfigurationHMI1;
            else
                return cteConfigurationHMI;
        }

        public static string GetConfigurationHMI()
        {
            return cteConfigurationHMI;
        }

        public static string GetConfigurationMyMenuHMI()
        {
            return cteConfigurationMyMenuHMI;
        }

        public static string GetGroupMyMenu()
        {
            return cteGroupMyMenu;
        }

        public static string GetGroupConfigurationTree()
        {
            return cteGroupConfigurationTree;
        }

        public static string GetGroupFullConfigTree()
        {
            return cteGroupFullConfigTree;
        }

        public static string GetAttributeMenuNodeName()
        {
            return cteAttributeMenuNodeName;
        }

        public static string GetAttributeIdentHMI()
        {
            return PersonalisationCte.cteAttributeIdentHMI;
        }

        public static string GetAttributeMyMenu()
        {
            return cteAttributeMyMenu;
        }

        public static string GetAttributeGroupMenuIdent()
        {
            return PersonalisationCte.cteAttributeGroupMenuIdent;
        }

        public static string GetAttributeHidden()
        {
            return cteAttributeHidden;
        }

         public static string GetHmiMenuEntry()
        {
            return cteHmiMenuEntry;
        }
         public static string GetMenuTemplate()
        {
            return cteMenuTemplate;
        }

         #endregion

        public static List<string> ForbiddenMenuList = new List<string> { "V0_MenuReference", "V0_MenuMonitoring", "V0_ConfigurationMenu" };
    }
}
