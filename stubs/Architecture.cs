/*
 * Stand-in of the host program (the drive's device manager): its kernel, the elements provider
 * where the host registers its bricks by path, the internal services, and the host's own start,
 * which loads the drive's model data and registers the bricks that the plug-in looks up.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ATV32ParametersManager;
using DD.FM.Architecture;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// An element of the architecture: it knows the kernel it runs in
    /// </summary>
    public interface IArchitectureElement
    {
        IKernel Kernel { get; }
    }

    /// <summary>
    /// The host's kernel
    /// </summary>
    public interface IKernel
    {
        ElementsProvider ElementsProvider { get; }
        ServicesManager ServicesManager { get; }
    }

    /// <summary>
    /// Kernel of the host stand-in
    /// </summary>
    public class Kernel : IKernel
    {
        private readonly ElementsProvider m_ElementsProvider = new ElementsProvider();
        private readonly ServicesManager m_ServicesManager = new ServicesManager();

        public ElementsProvider ElementsProvider { get { return m_ElementsProvider; } }
        public ServicesManager ServicesManager { get { return m_ServicesManager; } }
    }

    /// <summary>
    /// Elements registered by the host under their path
    /// </summary>
    public class ElementsProvider
    {
        private readonly Dictionary<string, object> m_Elements = new Dictionary<string, object>();

        /// <summary>
        /// Registers an element at a path
        /// </summary>
        public void Register(string strPath, object element)
        {
            m_Elements[strPath] = element;
        }

        /// <summary>
        /// The element registered at that path, or null
        /// </summary>
        public T GetElement<T>(string strPath) where T : class
        {
            object element;
            m_Elements.TryGetValue(strPath, out element);
            return element as T;
        }
    }

    /// <summary>
    /// Internal services of the host
    /// </summary>
    public class ServicesManager
    {
        /// <summary>
        /// Runs an internal service; ParametersManagerServices / ApplyScaling(attribute, raw value)
        /// answers the displayed value: the raw value times the attribute's scale.
        /// </summary>
        public object[] ExecuteInternalService(string strServiceId, PMServicesType type, params object[] args)
        {
            if (strServiceId == "ParametersManagerServices" && type == PMServicesType.ApplyScaling)
            {
                return new object[] { (double)(decimal.Parse((string)args[1]) * ((ExtendedAttribute)args[0]).Scale) };
            }
            return null;
        }
    }
}

namespace ArchitectureLayer
{
    /// <summary>
    /// The host's own part: creates the kernel, loads the drive's model data file and registers
    /// the bricks at the paths where the plug-in looks them up.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Starts the host on a model data file (its values are saved back to it) and answers the
        /// drive's device brick, the owner of the plug-in's function.
        /// </summary>
        public static DeviceBrick Start(string strModelFile)
        {
            Kernel kernel = new Kernel();
            ATV32ParametersManagerBrick deviceParameters = new ATV32ParametersManagerBrick();
            deviceParameters.Load(strModelFile, "DeviceParameters");
            ParametersManagerBrick systemParameters = new ParametersManagerBrick();
            systemParameters.Load(strModelFile, "Environment");
            DeviceBrick device = new DeviceBrick(kernel);
            kernel.ElementsProvider.Register("ATV32#DEV#Drive#DeviceModule.CD.ParameterModel", deviceParameters);
            kernel.ElementsProvider.Register("ATV32#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel", systemParameters);
            kernel.ElementsProvider.Register("ATV32#DEV#Drive#DeviceModule.DD.Device", device);
            kernel.ElementsProvider.Register("ATV32#FunctionModule#FunctionModule.DD.UserFunctions", new FunctionsManagerBrick());
            return device;
        }
    }
}
