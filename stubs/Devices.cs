/*
 * Stand-in of the host program's device side and of the drive: the device brick and its protocol
 * manager, the functions manager and the function service that the host runs, the wait dialog,
 * and the download service, which reports each record that it sends to the drive.
 */
using System;
using ArchitectureLayer.Architecture;
using DD.ProtMgr.Architecture;
using DD.SysDev.Architecture;

namespace DD.ProtMgr.Architecture
{
    /// <summary>
    /// Protocol manager of a device
    /// </summary>
    public interface IProtocolsManagerPort
    {
        string GetWorkingPhysicalProtocol();
    }

    /// <summary>
    /// Protocol manager of the stand-in: the working physical protocol is the id it is set to
    /// </summary>
    public class ProtocolsManager : IProtocolsManagerPort
    {
        public string WorkingPhysicalProtocol { get; set; }

        public string GetWorkingPhysicalProtocol()
        {
            return WorkingPhysicalProtocol;
        }
    }
}

namespace DD.SysDev.Architecture
{
    /// <summary>
    /// A device of the host
    /// </summary>
    public interface IDeviceBrick : IArchitectureElement
    {
        IDeviceBrick ParentDevice { get; }
    }

    /// <summary>
    /// The drive's device brick
    /// </summary>
    public class DeviceBrick : IDeviceBrick
    {
        private readonly IKernel m_Kernel;
        private readonly ProtocolsManager m_ProtocolManager = new ProtocolsManager();

        public DeviceBrick(IKernel kernel)
        {
            m_Kernel = kernel;
        }

        public IKernel Kernel { get { return m_Kernel; } }
        public IDeviceBrick ParentDevice { get; set; }
        public ProtocolsManager ProtocolManager { get { return m_ProtocolManager; } }
    }
}

namespace DD.FM.Architecture
{
    /// <summary>
    /// Functions manager of the host: only registered and looked up
    /// </summary>
    public class FunctionsManagerBrick
    {
    }
}

namespace FunctionsManager
{
    /// <summary>
    /// A function that the host runs for a device
    /// </summary>
    public abstract class FunctionService
    {
        /// <summary>
        /// The owner's kernel
        /// </summary>
        protected IKernel kernel;

        protected FunctionService(string strFunctionModelId, string strServiceId, IArchitectureElement owner)
        {
            kernel = owner.Kernel;
        }

        protected abstract bool ExecuteFunction();

        /// <summary>
        /// Runs the function, as the host does
        /// </summary>
        public bool Execute()
        {
            return ExecuteFunction();
        }
    }
}

namespace ATV32FunctionsTools
{
    /// <summary>
    /// Wait dialog of the host: the stand-in tells when it opens and closes
    /// </summary>
    public class PleaseDialogBoxManager
    {
        public PleaseDialogBoxManager(DeviceBrick device)
        {
        }

        public void LaunchWaitDialogBox()
        {
            Console.WriteLine("Wait dialog: opened");
        }

        public void CloseWaitDialogBox()
        {
            Console.WriteLine("Wait dialog: closed");
        }
    }
}

namespace ATV32DriveV1DeviceServices.Download
{
    /// <summary>
    /// Download to the drive: the stand-in drive reports each 4-byte record that it receives
    /// </summary>
    public static class DownloadFileService
    {
        public static void DownloadFiles(byte[] data, IKernel kernel)
        {
            for (int i = 0; i + 3 < data.Length; i += 4)
            {
                Console.WriteLine("Drive: address {0} {1}, file {2}, value {3}", data[i], data[i + 1], data[i + 2], data[i + 3]);
            }
        }
    }
}
