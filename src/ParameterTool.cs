/*
 * Looks up the drive's parameter manager brick through the kernel's elements provider at a fixed
 * path. It then reads elements from that brick by building '|'-separated addresses under the
 * MDL#DeviceParameters model, using CFG# for a configuration and PRM# for a parameter. Overloads
 * that take a kernel resolve the brick again on every call, while those that take a brick reuse
 * the one the caller already holds. Attribute lookups go through the parameter lookups, group
 * lookups walk every model the brick reports, and SaveDataModel asks the brick to save each
 * model's data in turn.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.ParameterGroup;
using ParametersManager.Valorizations.Groups;
using ArchitectureLayer.Architecture;
namespace ATV32Personalisation
{
    /// <summary>
    /// This class is used to access Attributes, Parameters and Configurations
    /// in the Parameters' Manager
    /// </summary>
    public class ParameterTool
    {
        /// <summary>
        /// Elements-provider path of the parameter manager brick; every method here reaches the
        /// manager through GetParameterManager using this path.
        /// </summary>
        private const String m_strPath = "ATV32#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const String m_strPrefixeDPName = "MDL#DeviceParameters";
        /// <summary>
        /// Retrieve an attribute from any Parameter
        /// </summary>
        /// <param name="strAddress">String</param>
        /// <param name="strAttributeName">String</param>
        /// <param name="kernel">IKernel</param>
        /// <returns>String</returns>
        public static string RetrieveAttributeFromParameter(String strAddress, String strAttributeName,IKernel kernel)
        {
            // The manager must be registered at m_strPath, because the brick is dereferenced
            // straight away.
            ParametersManagerBrick parametersManagerBrick = GetParameterManager(kernel);
            // The caller's address is relative to the device parameters model, and adding the '|'
            // char to a string concatenates it, so an address of CFG#A|PRM#B becomes
            // MDL#DeviceParameters|CFG#A|PRM#B.
            String strFinalAddress = m_strPrefixeDPName + '|' + strAddress;
            // Get Parameter
            IParameter pParam = null;
            // Returns null when no element exists at the address; once the parameter is found, the
            // named attribute is expected to exist, as its string form is read directly.
            if (null != (pParam = (IParameter)parametersManagerBrick.GetElement(strFinalAddress)))
            {
                // Get attribute
                return pParam.GetAttribute(strAttributeName).AsString();
            }
            return null;
        }
        /// <summary>
        /// Get any configuration from the Parameter's Manager based on its name
        /// </summary>
        /// <param name="strConfName">String</param>
        /// <param name="kernel">IKernel</param>
        /// <returns></returns>
        public static IConfiguration GetConfiguration(String strConfName,IKernel kernel)
        {
            // For a strConfName of X the address is MDL#DeviceParameters|CFG#X.
            String strFinalAddress = 
                m_strPrefixeDPName + '|' + "CFG#" + strConfName;
            ParametersManagerBrick parametersManagerBrick = GetParameterManager(kernel);
            IConfiguration result = null;
            if(null != parametersManagerBrick)
            {
                // The as cast gives null when the element is missing or is not a configuration,
                // and result stays null when no brick is registered, so callers see null in all
                // these cases.
                result = parametersManagerBrick.GetElement(strFinalAddress) as IConfiguration;
            }
            return result;
        }
        /// <summary>
        /// Retrieve a Parameter from the Parameters' Manager based on configuration anbd parameter names
        /// </summary>
        /// <param name="strConfName">String</param>
        /// <param name="strParamName">String</param>
        /// <param name="kernel">IKernel</param>
        /// <returns>IParameter</returns>
        public static IParameter GetParameter(String strConfName, String strParamName,IKernel kernel)
        {
            // Builds the relative address CFG#X|PRM#Y and defers to the single-address overload,
            // which adds the model prefix; for X = A and Y = B the final address is
            // MDL#DeviceParameters|CFG#A|PRM#B.
            return GetParameter("CFG#" + strConfName + "|PRM#" + strParamName,kernel);
        }
        /// <summary>
        /// Retrieve a Parameter from the Parameters' Manager based on configuration anbd parameter names
        /// </summary>
        /// <param name="strConfName">String</param>
        /// <param name="strParamName">String</param>
        /// <param name="parametersManagerBrick">ParametersManagerBrick</param>
        /// <returns>IParameter</returns>
        public static IParameter GetParameter(String strConfName, String strParamName,
            ParametersManagerBrick parametersManagerBrick)
        {
            // Builds the same address as the kernel overload but reuses a brick the caller already
            // holds, which saves one provider lookup per parameter when many are read in a row.
            return GetParameter("CFG#" + strConfName + "|PRM#" + strParamName, parametersManagerBrick);
        }
        /// <summary>
        /// Retrieve a Parameter based on its alias and the Parameters' Manager
        /// </summary>
        /// <param name="strParamConfName">Stirng</param>
        /// <param name="kernel">IKernel</param>
        /// <returns>IParameter</returns>
        public static IParameter GetParameter(String strParamConfName,IKernel kernel)
        {
            ParametersManagerBrick parametersManagerBrick = GetParameterManager(kernel);
            IParameter result = null;
            if (null != parametersManagerBrick)
            {
                // The model prefix is added here, so strParamConfName is expected in the form
                // CFG#...|PRM#... without it; a missing or non-parameter element gives null.
                String strFinalAddress = m_strPrefixeDPName + '|' + strParamConfName;
                result = parametersManagerBrick.GetElement(strFinalAddress) as IParameter;
            }
            return result;
        }
        /// <summary>
        /// Retrieve a Parameter based on its alias and a Parameters' Manager
        /// </summary>
        /// <param name="strParamConfName">Stirng</param>
        /// <param name="parametersManagerBrick">ParametersManagerBrick</param>
        /// <returns>IParameter</returns>
        public static IParameter GetParameter(String strParamConfName,
            ParametersManagerBrick parametersManagerBrick)
        {
            IParameter result = null;
            // Works like the kernel overload, except that null comes from a null brick passed by
            // the caller rather than from a failed provider lookup.
            if (null != parametersManagerBrick)
            {
                String strFinalAddress = m_strPrefixeDPName + '|' + strParamConfName;
                result = parametersManagerBrick.GetElement(strFinalAddress) as IParameter;
            }
            return result;
        }
        /// <summary>
        /// Retrieve an Attribute isnide a parameter based on several alias of its components
        /// </summary>
        /// <param name="strConfName">String</param>
        /// <param name="strParameter">String</param>
        /// <param name="strAttribute">String</param>
        /// <param name="parametersManagerBrick">ParametersManagerBrick</param>
        /// <returns>IAttribute</returns>
        public static IAttribute GetAttribute(String strConfName,String strParameter,
            String strAttribute,ParametersManagerBrick parametersManagerBrick)
        {
            IParameter pParameter = null;
            // Null propagates: a missing brick, configuration or parameter each return null before
            // any attribute is read; otherwise the parameter's GetAttribute result is returned as
            // it is.
            if (null != (pParameter = GetParameter(strConfName, strParameter, parametersManagerBrick)))
            {
                return pParameter.GetAttribute(strAttribute);
            }
            return null;
        }
        /// <summary>
        /// Retrieve an Attribute isnide a parameter based on several alias of its components
        /// </summary>
        /// <param name="strConfName">String</param>
        /// <param name="strParameter">String</param>
        /// <param name="strAttribute">String</param>
        /// <param name="kernel">IKernel</param>
        /// <returns>IAttribute</returns>
        public static IAttribute GetAttribute(String strConfName, String strParameter,
            String strAttribute, IKernel kernel)
        {
            IParameter pParameter = null;
            // Same as the brick overload, but the brick is resolved from the kernel through the
            // kernel overload of GetParameter.
            if (null != (pParameter = GetParameter(strConfName, strParameter,kernel)))
            {
                return pParameter.GetAttribute(strAttribute);
            }
            return null;
        }

        /// <summary>
        /// Get the Parameter's Manager
        /// </summary>
        /// <param name="kernel">IKernel</param>
        /// <returns>ParametersManagerBrick</returns>
        public static ParametersManagerBrick GetParameterManager(IKernel kernel)
        {
            // Nothing is cached: each call asks the kernel's elements provider again. Callers in
            // this class null-check the result, except RetrieveAttributeFromParameter and
            // SaveDataModel.
            return kernel.ElementsProvider.GetElement<ParametersManagerBrick>(m_strPath);
        }


        /// <summary>
        /// Get the list of Models
        /// </summary>
        /// <param name="kernel">IKernel</param>
        /// <returns>IList</returns>
        public static IList<IModel> GetModelList(IKernel kernel)
        {
            ParametersManagerBrick parametersManagerBrick = null;
            // Returns null, not an empty list, when no parameter manager is registered.
            if(null != (parametersManagerBrick = GetParameterManager(kernel))) {
                return parametersManagerBrick.GetModels();
            }
            return null;
        }
        
        /// <summary>
        /// Get the Group with a this name in all the Models
        /// </summary>
        /// <param name="strGroupName">String</param>
        /// <param name="kernel">IKernel</param>
        /// <returns>IGroup</returns>
        public static IGroup GetGroup(String strGroupName, IKernel kernel)
        {
            IList<IModel> listModel = null;
            if ( null != (listModel = GetModelList(kernel)))
            {
                IGroup pGroup = null;
                // Models are searched in the order the brick returns them, and the first model
                // holding a group of this name wins, so a same-named group in a later model is
                // never reached; null when no model has it or no brick exists.
                foreach (IModel modelType in listModel)
                {
                    if (null != (pGroup = modelType.GetGroup(strGroupName)))
                    {
                        return pGroup;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Used when validation is made
        /// </summary>
        /// <param name="kernel">IKernel</param>
        public static void SaveDataModel(IKernel kernel)
        {
            IList<IModel> listModel = GetModelList(kernel);
            ParametersManagerBrick parametersManagerBrick = GetParameterManager(kernel);
            // Both the model list and the brick are dereferenced directly, so both must exist;
            // each model is saved by its Id with one call per model, so with three models
            // SaveModelDatas runs three times.
            foreach (IModel modelType in listModel)
            {
                // Save the context in the model
                parametersManagerBrick.SaveModelDatas(modelType.Id);
            }
        }

        /// <summary>
        /// Get the ParametersManagerBrick
        /// </summary>
        /// <param name="kernel">IKernel</param>
        /// <returns>ParametersManagerBrick</returns>
        public static ParametersManagerBrick GetParametersManagerBrick(IKernel kernel)
        {
            // Returns the same brick as GetParameterManager for the same kernel.
            return GetParameterManager(kernel);
        }

       

    }
}
