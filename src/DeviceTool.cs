/*
 * Resolves the drive's device brick, its protocol manager, the extra-data parameter manager and
 * the functions manager from the kernel's elements provider, using fixed paths. IsOnline reads the
 * working physical protocol from the device's protocol manager, while IsSynchronised reads a state
 * attribute through the extra-data manager's port. Each call resolves its elements again, so no
 * state is shared between calls.
 */
using System;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using DD.ProtMgr.Architecture;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ATV32Personalisation
{
    /// <summary>
    /// Utilisé pour la récupération du device système, du device d'un produit
    /// </summary>
    public class DeviceTool
    {
        const string m_strFunctionManagerBrickPath = "ATV32#FunctionModule#FunctionModule.DD.UserFunctions";
        const string m_strDevicePath = "ATV32#DEV#Drive#DeviceModule.DD.Device";
        const string m_strExtraParameterPath = "ATV32#DEV#Drive#DeviceModule.CD.ExtraData.ParameterModel";
        const string m_strSystemBrickPath = "ATV32#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        const String MODBUS_SL_ID ="59629a40-285f-11db-a98b-0800200c9a66";
        public static DeviceBrick GetSystemDevice(IKernel kernel)
        {
            return kernel.ElementsProvider.GetElement<DeviceBrick>(m_strDevicePath);
        }
        public static IProtocolsManagerPort GetProtocolManager(IKernel kernel)
        {
            DeviceBrick pDevice = null;
            // Null when no device brick is registered at m_strDevicePath.
            if (null != (pDevice = GetSystemDevice(kernel)))
            {
                return pDevice.ProtocolManager;
            }
            return null;
        }
        public static IParametersManagerPort GetExtraDataParameterManager(IKernel kernel)
        {
            // Null when no brick is registered at m_strSystemBrickPath; otherwise the brick's port
            // is returned for attribute reads.
            ParametersManagerBrick parameterManager = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(m_strSystemBrickPath);
            if (null != parameterManager)
            {
                return parameterManager.parameterManagerPort;
            }
            return null;
        }
        public static FunctionsManagerBrick GetFunctionsManager(IKernel kernel)
        {
            return kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(m_strFunctionManagerBrickPath);
        }
        public static bool IsOnline(IKernel kernel)
        {
            IProtocolsManagerPort protocolManager = GetProtocolManager(kernel);
            // Online only when the working physical protocol id equals MODBUS_SL_ID exactly, as C#
            // string equality is ordinal; offline when no device brick is registered.
            return (null != protocolManager && MODBUS_SL_ID == protocolManager.GetWorkingPhysicalProtocol());
        }
        private static IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            // Recherche du device root (Drive - remarque ConfigurationPort mais ensuite celui pourrait évoluer)
            IDeviceBrick rootDeviceBrick = deviceBrick;
            // Climbs ParentDevice links until a device has no parent or is its own parent, the
            // second test stopping a self-link from looping forever; a device with no parent is
            // returned as it is.
            while (null != rootDeviceBrick.ParentDevice &&  rootDeviceBrick.ParentDevice !=  rootDeviceBrick )
            {
                rootDeviceBrick = rootDeviceBrick.ParentDevice;
            }
            return rootDeviceBrick;
        }
        public static bool IsSynchronised(IKernel kernel)
        {
            IParametersManagerPort pExtraDataParameterManager = null;
            if (null != (pExtraDataParameterManager = GetExtraDataParameterManager(kernel)))
            {
                // The address runs model, nested configurations, parameter and its value
                // attribute, and the result is cast to UInt32EnumAttribute.
                UInt32EnumAttribute isSync = (UInt32EnumAttribute)pExtraDataParameterManager.GetAttribute
                    ("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
                if (null != isSync)
                {
                    // Only the exact string YES counts as synchronised; a missing port or
                    // attribute also gives false.
                    return ( isSync.AsString() == "YES");
                }
            }
            return false;
        }

    }
}
