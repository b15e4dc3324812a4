using System;

namespace ATV32Personalisation
{
    /// <summary>
    /// Node and status
    /// </summary>
    public class NodeStatus
    {
        /// <summary>
        /// Recursive ?
        /// </summary>
        public Boolean IsRecursive = false;
        /// <summary>
        /// Hidden ?
        /// </summary>
        public Boolean IsHidden = false;
        /// <summary>
        /// HMINode
        /// </summary>
        public HMINode node = null;
    };     
}
