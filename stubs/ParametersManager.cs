/*
 * Stand-in of the host program's parameters manager: it stores the drive's model (configurations
 * of parameters, typed attributes, groups holding parameters under aliases), serves it by address
 * (MDL#model|CFG#configuration[|CFG#...]|PRM#parameter[|ATB#attribute]), raises an attribute's
 * ValueChanged on each change, and saves a model's values back to the file it was loaded from.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Tools;

namespace ParametersManager.Services
{
    /// <summary>
    /// Services of the parameters manager
    /// </summary>
    public enum PMServicesType
    {
        ApplyScaling
    }
}

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    /// <summary>
    /// Data type of an enumerated value
    /// </summary>
    public class EnumType<T>
    {
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    public delegate void IAttributeValueChangedHandler(object sender, IAttribute attribute);

    /// <summary>
    /// A typed value of a parameter
    /// </summary>
    public interface IAttribute
    {
        IParameter Parent { get; }
        string AsString();
        object AsObject();
        bool AsBoolean();
        void ChangeFrom(object sender, object value);
        void ChangeFromString(object sender, string value);
        event IAttributeValueChangedHandler ValueChanged;
    }

    /// <summary>
    /// An attribute with its data type and properties
    /// </summary>
    public interface IExtendedAttribute : IAttribute
    {
        object DataType { get; }
        IAttribute GetProperty(string strName);
    }

    /// <summary>
    /// Attribute of the stand-in: a value converted to its type, a scale, enumeration labels
    /// (then AsString gives the label) and properties
    /// </summary>
    public class ExtendedAttribute : IExtendedAttribute
    {
        private readonly Type m_Type;
        private readonly string[] m_Labels;
        private object m_Value;

        public ExtendedAttribute(IParameter parent, Type type, string strValue, decimal dScale, string[] labels)
        {
            Parent = parent;
            m_Type = type;
            m_Labels = labels;
            Scale = dScale;
            DataType = (labels == null) ? type : Activator.CreateInstance(typeof(EnumType<>).MakeGenericType(type));
            Properties = new Dictionary<string, IAttribute>();
            m_Value = Convert.ChangeType(strValue, type, CultureInfo.InvariantCulture);
        }

        public event IAttributeValueChangedHandler ValueChanged;

        public IParameter Parent { get; private set; }
        public object DataType { get; private set; }
        public decimal Scale { get; private set; }
        public Dictionary<string, IAttribute> Properties { get; private set; }

        public string AsString()
        {
            return (m_Labels == null) ? Convert.ToString(m_Value, CultureInfo.InvariantCulture) : m_Labels[Convert.ToInt32(m_Value)];
        }

        public object AsObject()
        {
            return m_Value;
        }

        public bool AsBoolean()
        {
            return Convert.ToBoolean(m_Value);
        }

        public void ChangeFrom(object sender, object value)
        {
            m_Value = Convert.ChangeType(value, m_Type, CultureInfo.InvariantCulture);
            if (ValueChanged != null)
            {
                ValueChanged(sender, this);
            }
        }

        public void ChangeFromString(object sender, string value)
        {
            ChangeFrom(sender, value);
        }

        public IAttribute GetProperty(string strName)
        {
            IAttribute property;
            Properties.TryGetValue(strName, out property);
            return property;
        }

        public override string ToString()
        {
            return AsString();
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    /// <summary>
    /// Enumerated UInt32 attribute: AsString gives its label
    /// </summary>
    public class UInt32EnumAttribute : ExtendedAttribute
    {
        public UInt32EnumAttribute(IParameter parent, string strValue, string[] labels)
            : base(parent, typeof(uint), strValue, 1, labels)
        {
        }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    /// <summary>
    /// A parameter of a configuration
    /// </summary>
    public interface IParameter
    {
        string Id { get; }
        string TemplateId { get; }
        IExtendedAttribute GetAttribute(string strName);
    }

    /// <summary>
    /// Parameter of the stand-in
    /// </summary>
    public class Parameter : IParameter
    {
        public Parameter(string strId, string strTemplateId)
        {
            Id = strId;
            TemplateId = strTemplateId;
            Attributes = new Dictionary<string, IExtendedAttribute>();
        }

        public string Id { get; private set; }
        public string TemplateId { get; private set; }
        public Dictionary<string, IExtendedAttribute> Attributes { get; private set; }

        /// <summary>
        /// The attribute of that name, or null
        /// </summary>
        public IExtendedAttribute GetAttribute(string strName)
        {
            IExtendedAttribute attribute;
            Attributes.TryGetValue(strName, out attribute);
            return attribute;
        }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    /// <summary>
    /// A configuration of parameters
    /// </summary>
    public interface IConfiguration
    {
        IList<IParameter> GetParameters();
    }

    /// <summary>
    /// Configuration of the stand-in: its parameters and its sub-configurations
    /// </summary>
    public class Configuration : IConfiguration
    {
        public Configuration(string strId)
        {
            Id = strId;
            Parameters = new List<IParameter>();
            Configurations = new List<Configuration>();
        }

        public string Id { get; private set; }
        public List<IParameter> Parameters { get; private set; }
        public List<Configuration> Configurations { get; private set; }

        public IList<IParameter> GetParameters()
        {
            return Parameters;
        }

        public IParameter GetParameter(string strId)
        {
            return Parameters.FirstOrDefault(p => p.Id == strId);
        }

        public Configuration GetConfiguration(string strId)
        {
            return Configurations.FirstOrDefault(c => c.Id == strId);
        }
    }
}

namespace ParametersManager.Valorizations.Groups
{
    /// <summary>
    /// A group: references to parameters under aliases, and sub-groups
    /// </summary>
    public interface IGroup
    {
        string Id { get; }
        IExtendedAttribute GetAttribute(string strName);
        IList<IParameter> GetParameters();
        IList<IGroup> GetSubgroups();
        IParameter GetParameter(string strAlias);
        void Clear();
        void AddParameter(IParameter parameter, string strAlias);
    }

    /// <summary>
    /// Group of the stand-in
    /// </summary>
    public class Group : Parameter, IGroup
    {
        private readonly List<IParameter> m_Parameters = new List<IParameter>();
        private readonly List<string> m_Aliases = new List<string>();

        public Group(string strId)
            : base(strId, null)
        {
            Subgroups = new List<IGroup>();
        }

        public List<IGroup> Subgroups { get; private set; }

        public IList<IParameter> GetParameters()
        {
            return m_Parameters;
        }

        public IList<IGroup> GetSubgroups()
        {
            return Subgroups;
        }

        /// <summary>
        /// The parameter held under that alias, or null
        /// </summary>
        public IParameter GetParameter(string strAlias)
        {
            int iIndex = m_Aliases.IndexOf(strAlias);
            return (iIndex < 0) ? null : m_Parameters[iIndex];
        }

        public void Clear()
        {
            m_Parameters.Clear();
            m_Aliases.Clear();
        }

        /// <summary>
        /// Adds a parameter under an alias, its id when none is given
        /// </summary>
        public void AddParameter(IParameter parameter, string strAlias)
        {
            m_Parameters.Add(parameter);
            m_Aliases.Add(strAlias ?? parameter.Id);
        }
    }
}

namespace ParametersManager.Valorizations.Model
{
    /// <summary>
    /// A model: configurations and groups
    /// </summary>
    public interface IModel
    {
        string Id { get; }
        IGroup GetGroup(string strName);
    }

    /// <summary>
    /// Model of the stand-in
    /// </summary>
    public class ParameterModel : Configuration, IModel
    {
        public ParameterModel(string strId)
            : base(strId)
        {
            Groups = new List<IGroup>();
        }

        public List<IGroup> Groups { get; private set; }

        /// <summary>
        /// The group of that name at any depth, or null
        /// </summary>
        public IGroup GetGroup(string strName)
        {
            return FindGroup(Groups, strName);
        }

        private static IGroup FindGroup(IList<IGroup> groups, string strName)
        {
            foreach (IGroup group in groups)
            {
                IGroup found = (group.Id == strName) ? group : FindGroup(group.GetSubgroups(), strName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

namespace ParametersManager.Valorizations.Tools
{
    /// <summary>
    /// Reads a model from the model data file, and writes its values back
    /// </summary>
    public static class ModelFile
    {
        public static ParameterModel Load(string strFile, string strModelId)
        {
            XElement xModel = FindModel(XDocument.Load(strFile), strModelId);
            ParameterModel model = new ParameterModel(strModelId);
            LoadConfigurations(xModel, model);
            foreach (XElement xGroup in xModel.Elements("grp"))
            {
                model.Groups.Add(LoadGroup(xGroup, model));
            }
            return model;
        }

        public static void Save(string strFile, ParameterModel model)
        {
            XDocument document = XDocument.Load(strFile, LoadOptions.PreserveWhitespace);
            SaveConfigurations(FindModel(document, model.Id), model);
            document.Save(strFile, SaveOptions.DisableFormatting);
        }

        private static XElement FindModel(XDocument document, string strModelId)
        {
            return document.Root.Elements("model").First(x => (string)x.Attribute("id") == strModelId);
        }

        private static void LoadConfigurations(XElement xParent, Configuration parent)
        {
            foreach (XElement xConfiguration in xParent.Elements("cfg"))
            {
                Configuration configuration = new Configuration((string)xConfiguration.Attribute("id"));
                foreach (XElement xParameter in xConfiguration.Elements("prm"))
                {
                    Parameter parameter = new Parameter((string)xParameter.Attribute("id"), (string)xParameter.Attribute("template"));
                    LoadAttributes(xParameter, parameter, parameter.Attributes);
                    configuration.Parameters.Add(parameter);
                }
                LoadConfigurations(xConfiguration, configuration);
                parent.Configurations.Add(configuration);
            }
        }

        private static void LoadAttributes<T>(XElement xParent, IParameter parent, Dictionary<string, T> attributes) where T : class, IAttribute
        {
            foreach (XElement xAttribute in xParent.Elements("atb"))
            {
                Type type = Type.GetType("System." + ((string)xAttribute.Attribute("type") ?? "String"));
                string strValue = (string)xAttribute.Attribute("value") ?? "";
                string strLabels = (string)xAttribute.Attribute("labels");
                string[] labels = (strLabels == null) ? null : strLabels.Split(',');
                ExtendedAttribute attribute = (type == typeof(uint) && labels != null)
                    ? new UInt32EnumAttribute(parent, strValue, labels)
                    : new ExtendedAttribute(parent, type, strValue, decimal.Parse((string)xAttribute.Attribute("scale") ?? "1", CultureInfo.InvariantCulture), labels);
                LoadAttributes(xAttribute, parent, attribute.Properties);
                attributes.Add((string)xAttribute.Attribute("id"), attribute as T);
            }
        }

        private static Group LoadGroup(XElement xGroup, ParameterModel model)
        {
            Group group = new Group((string)xGroup.Attribute("id"));
            LoadAttributes(xGroup, null, group.Attributes);
            foreach (XElement xReference in xGroup.Elements("ref"))
            {
                group.AddParameter(model.GetConfiguration((string)xReference.Attribute("cfg")).GetParameter((string)xReference.Attribute("prm")),
                    (string)xReference.Attribute("alias"));
            }
            foreach (XElement xSubgroup in xGroup.Elements("grp"))
            {
                group.Subgroups.Add(LoadGroup(xSubgroup, model));
            }
            return group;
        }

        private static void SaveConfigurations(XElement xParent, Configuration parent)
        {
            foreach (XElement xConfiguration in xParent.Elements("cfg"))
            {
                Configuration configuration = parent.GetConfiguration((string)xConfiguration.Attribute("id"));
                foreach (XElement xParameter in xConfiguration.Elements("prm"))
                {
                    IParameter parameter = configuration.GetParameter((string)xParameter.Attribute("id"));
                    foreach (XElement xAttribute in xParameter.Elements("atb"))
                    {
                        object value = parameter.GetAttribute((string)xAttribute.Attribute("id")).AsObject();
                        xAttribute.SetAttributeValue("value", Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                }
                SaveConfigurations(xConfiguration, configuration);
            }
        }
    }
}

namespace ParametersManager.Architecture
{
    /// <summary>
    /// Port of the parameters manager
    /// </summary>
    public interface IParametersManagerPort
    {
        IAttribute GetAttribute(string strAddress);
    }

    /// <summary>
    /// Parameters manager brick: the models it holds, served by address
    /// </summary>
    public class ParametersManagerBrick : IParametersManagerPort
    {
        private readonly List<IModel> m_Models = new List<IModel>();
        private string m_strFile;

        public IParametersManagerPort parameterManagerPort { get { return this; } }

        /// <summary>
        /// Loads a model of the model data file; SaveModelDatas writes back to that file
        /// </summary>
        public void Load(string strFile, string strModelId)
        {
            m_strFile = strFile;
            m_Models.Add(ModelFile.Load(strFile, strModelId));
        }

        public IList<IModel> GetModels()
        {
            return m_Models;
        }

        public IModel GetModel(string strId)
        {
            return m_Models.FirstOrDefault(m => m.Id == strId);
        }

        /// <summary>
        /// The configuration, parameter or attribute at that address, or null
        /// </summary>
        public object GetElement(string strAddress)
        {
            object element = this;
            foreach (string strPart in strAddress.Split('|'))
            {
                string strId = strPart.Substring(Math.Min(4, strPart.Length));
                Configuration configuration = element as Configuration;
                if (strPart.StartsWith("MDL#") && element == this)
                {
                    element = GetModel(strId);
                }
                else if (strPart.StartsWith("CFG#") && configuration != null)
                {
                    element = configuration.GetConfiguration(strId);
                }
                else if (strPart.StartsWith("PRM#") && configuration != null)
                {
                    element = configuration.GetParameter(strId);
                }
                else if (strPart.StartsWith("ATB#") && element is IParameter)
                {
                    element = ((IParameter)element).GetAttribute(strId);
                }
                else
                {
                    return null;
                }
                if (element == null)
                {
                    return null;
                }
            }
            return element;
        }

        public IAttribute GetAttribute(string strAddress)
        {
            return GetElement(strAddress) as IAttribute;
        }

        /// <summary>
        /// Writes the model's values back to the file it was loaded from
        /// </summary>
        public void SaveModelDatas(string strModelId)
        {
            ModelFile.Save(m_strFile, (ParameterModel)GetModel(strModelId));
        }
    }
}

namespace ATV32ParametersManager
{
    /// <summary>
    /// The drive's parameters manager brick
    /// </summary>
    public class ATV32ParametersManagerBrick : ParametersManager.Architecture.ParametersManagerBrick
    {
        /// <summary>
        /// The raw value of a displayed one: the inverse of ApplyScaling
        /// </summary>
        public string TransformDisplayedValueToRealValue(IAttribute attribute, string strDisplayedValue)
        {
            return (decimal.Parse(strDisplayedValue) / ((ExtendedAttribute)attribute).Scale).ToString();
        }
    }
}
