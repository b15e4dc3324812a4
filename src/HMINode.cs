/*
 * Extends the Windows Forms tree node with an HMIData status object that every constructor creates
 * through Init, so nodes built in code or deserialised always have one. A tree is searched depth
 * first from any node by rank, by HMI ident name or by parameter ident name, and ToString turns
 * the status into the text shown for the node. Hiding and showing set the status's Hide flag on a
 * node and, when asked, on all its descendants. The shared flag is kept beside the status, and
 * Clone copies both. Child nodes are expected to be HMINode throughout, as searches and recursive
 * walks cast them without checks.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using System.Runtime.Serialization;
using ParametersManager.Valorizations.Parameters;
#endregion

namespace ATV32Personalisation
{
    /// <summary>
    /// Node representing the parameter extended with information on HMI
    /// </summary>
    public class HMINode : TreeNode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected HMINode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Deserialisation also goes through Init, so a restored node gets a fresh HMIData
            // rather than none.
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">Node name</param>
        /// <param name="imageIndex">Image's index</param>
        /// <param name="selectedImageIndex">Image that's selected's index</param>
        /// <param name="children"></param>
        public HMINode(string text, int imageIndex, int selectedImageIndex, HMINode[] children)
            : base(text, imageIndex, selectedImageIndex, children)
        {
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public HMINode(string text, int imageIndex, int selectedImageIndex)
            : base(text, imageIndex, selectedImageIndex)
        {
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text"></param>
        /// <param name="children"></param>
        public HMINode(string text, HMINode[] children)
            : base(text, children)
        {
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">Node name</param>
        public HMINode(string text)
            : base(text)
        {
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public HMINode()
        {
            Init();
        }

        #region ICloneable Members

        /// <summary>
        /// Returns a copy of this HMINode.
        /// </summary>
        /// <returns>Object</returns>
        public override object Clone()
        {
            // The cast holds because TreeNode.Clone creates an instance of the derived type
            // through its parameterless constructor; a copy of the status and the shared flag are
            // then set, as the base clone carries only TreeNode's own state.
            HMINode pCloneNode = (HMINode)base.Clone();
            pCloneNode.m_ParamStatus = this.m_ParamStatus.Clone();
            pCloneNode.m_bShared = this.m_bShared;
            return pCloneNode;
        }

        #endregion ICloneable Members

        #region Variables

        /// <summary>
        /// Contains all informations linked to a parameter
        /// </summary>
        private HMIData m_ParamStatus;

        #endregion

        #region De sérialization

        /// <summary>
        /// Initializing the Node
        /// </summary>
        private void Init()
        {
            // Default initialization
            m_ParamStatus = new HMIData();
        }

        #endregion

        #region Méthodes statiques

        /// <summary>
        /// Builds the path of the parent menus
        /// </summary>
        /// <param name="Node">HMINode</param>
        /// <returns>String</returns>
        public static String BuildCompletePathName(HMINode Node)
        {
            if (null != Node && null != Node.Parent)
            {
                // Conversion du Parent en HMI Node
                HMINode myParent = Node.Parent as HMINode;
                String sResult = "";
                // Walks up through HMINode ancestors only, inserting each ident name at the front,
                // so the path reads from the top down, ends with a backslash and leaves out the
                // node itself. With a root A, its child B and the node under B, the result is
                // A\B\. A non-HMINode parent ends the walk, and a root or null node gives an empty
                // string.
                while (null != myParent)
                {
                    sResult = sResult.Insert(0, myParent.m_ParamStatus.GetHMIIdentName() + "\\");
                    myParent = myParent.Parent as HMINode;
                }
                return sResult;
            }
            return "";
        }
        #endregion

        #region Méthodes publiques
        /// <summary>
        /// Search at HMI ident
        /// </summary>
        /// <param name="iIdent">Int32</param>
        /// <returns>HMINode</returns>
        public HMINode FindHMI(Int32 iIdent)
        {
            // Tests this node first
            if (this.ParamStatusPty.GetRank() == iIdent && !this.ParamStatusPty.IsMenu())
            {
                // A rank match counts only for a non-menu node, so a menu with the same rank is
                // passed over and the search goes on into its children.
                return this;
            }
            HMINode pHMINode = null;
            // Test its children
            for (Int32 iIndex = 0; iIndex < this.Nodes.Count; iIndex++)
            {
                // Pre-order and depth first: each child subtree is searched fully before the next
                // child, and the first hit in that order is returned; every child must be an
                // HMINode, since the result of the cast is called directly.
                if (null != (pHMINode = (this.Nodes[iIndex] as HMINode).FindHMI(iIdent)))
                {
                    return pHMINode;
                }
            }
            return null;
        }

        /// <summary>
        /// Search at HMI ident
        /// </summary>
        /// <param name="strIdent">String</param>
        /// <returns>HMINode</returns>
        public HMINode FindHMI(String strIdent)
        {
            // First test this node
            if (this.ParamStatusPty.GetHMIIdentName() == strIdent)
            {
                return this;
            }
            HMINode pHMINode = null;
            // Test its children
            for (Int32 iIndex = 0; iIndex < this.Nodes.Count; iIndex++)
            {
                // Same walk as the rank search, but menus can match here because only the HMI
                // ident name is compared.
                if (null != (pHMINode = (this.Nodes[iIndex] as HMINode).FindHMI(strIdent)))
                {
                    return pHMINode;
                }
            }
            return null;
        }
        /// <summary>
        /// Search at parameter's name
        /// </summary>
        /// <param name="strIdent">String</param>
        /// <returns>HMINode</returns>
        public HMINode Find(String strIdent)
        {
            // First test this node
            if (this.ParamStatusPty.GetIdentName() == strIdent)
            {
                return this;
            }
            HMINode pHMINode = null;
            // Test its children
            for (Int32 iIndex = 0; iIndex < this.Nodes.Count; iIndex++)
            {
                // Matches on the parameter ident name rather than the HMI ident name; null when no
                // node in this subtree matches.
                if (null != (pHMINode = (this.Nodes[iIndex] as HMINode).Find(strIdent)))
                {
                    return pHMINode;
                }
            }
            return null;
        }

        #endregion

        #region Surcharge

        /// <summary>
        /// Redefinition of function ToString()
        /// </summary>
        /// <returns>String</returns>
        public override String ToString()
        {
            // Menus show their HMI ident name; every other node, hidden or visible and whatever
            // its parent, is shown with the text built by HMIData.BuildMyMenuText.
            if (this.m_ParamStatus.IsMenu())
            {
                return this.m_ParamStatus.GetHMIIdentName();
            }
            if (this.m_ParamStatus.IsHidden())
            {
                // Recuperer le node parent
                HMINode myParentNode = this.Parent as HMINode;
                if (null != myParentNode)
                {
                    if (myParentNode.ParamStatusPty.IsHidden())
                    {
                        return HMIData.BuildMyMenuText(m_ParamStatus);
                    }
                    else
                    {
                        return HMIData.BuildMyMenuText(m_ParamStatus);
                    }
                }
                else
                {
                    return HMIData.BuildMyMenuText(m_ParamStatus);
                }
            }
            else
            {
                return HMIData.BuildMyMenuText(m_ParamStatus);
            }
        }

        /// <summary>
        /// Sets Parameter
        /// </summary>
        /// <param name="param">IParameter</param>
        public void SetParameters(IParameter param)
        {
            // Stores the parameter in this node's status; SetHMIParam below fills the separate
            // HMIParam slot.
            this.m_ParamStatus.Param = param;
        }

        /// <summary>
        /// Sets Parameter
        /// </summary>
        /// <param name="param">IParameter</param>
        public void SetHMIParam(IParameter param)
        {
            this.m_ParamStatus.HMIParam = param;
        }
        /// <summary>
        /// si les TreeNodes visibles sont ceux des parents, faut que les enfants le soient aussi
        /// </summary>
        /// <param name="bRecursive">bool</param>
        public void SetVisibleAspect(bool bRecursive)
        {
            // Change the aspect
            if (null != this.m_ParamStatus)
            {
                // Showing has no Forbidden check, so any node becomes visible, along with its
                // whole subtree when bRecursive is true.
                ChangeStatusParamNode(false, bRecursive);
            }
        }

        /// <summary>
        /// Masque un node et ses enfants
        /// </summary>
        public void SetInvisibleAspect(bool bRecursive)
        {
            // Change the aspect
            if (null != this.m_ParamStatus)
            {
                // Patch
                if (!this.m_ParamStatus.Forbidden || null == this.Parent)
                {
                    // A Forbidden node keeps its state unless it is the root; the check covers
                    // this node only, since the recursive walk does not look at Forbidden on
                    // descendants.
                    ChangeStatusParamNode(true, bRecursive);
                }
            }
        }
        /// <summary>
        /// change l'affichage de la node (que le parent soit hidden ou non)
        /// </summary>
        /// <param name="bHide">bool</param>
        /// <param name="bRecursive">bool</param>
        private void ChangeStatusParamNode(bool bHide, bool bRecursive)
        {
            // The root's own Hide flag is never changed, yet the walk still passes through it, so
            // calling this on the root with bRecursive set changes every node below it.
            if (null != this.Parent)
            {
                this.m_ParamStatus.Hide = bHide;
            }
            if (bRecursive)
            {
                for (int iIndex = 0; iIndex < this.Nodes.Count; iIndex++)
                {
                    // Pumping the message queue for each child keeps the window responsive during
                    // long recursive walks, but it also lets other event handlers run part way
                    // through, while some nodes are already changed.
                    Application.DoEvents();
                    // Modif en 1.5.0BNE14 - surcharge du repaint de la liste du nombre de paramètres masqués
                    (Nodes[iIndex] as HMINode).ChangeStatusParamNode(bHide, bRecursive);
                }
            }
        }

        /// <summary>
        /// Taking an object parameter lets this be passed where a callback expecting an object
        /// state is needed; it unpacks a NodeStatus and applies its hide and recursion flags to the
        /// node it names, so the state must be a NodeStatus with a non-null node.
        /// </summary>
        private void ProcessNodeHandle(object status)
        {
            NodeStatus pNodeStatus = (NodeStatus)status;
            pNodeStatus.node.ChangeStatusParamNode(pNodeStatus.IsHidden, pNodeStatus.IsRecursive);
        }

        /// <summary>
        /// Property reflecting parameters properties
        /// </summary>
        public HMIData ParamStatusPty
        {
            get
            {
                return m_ParamStatus;
            }
            // The setter accepts null, which is why the visibility methods check m_ParamStatus
            // first.
            set
            {
                m_ParamStatus = value;
            }
        }
        /// <summary>
        /// Gets the position of the node in the tree
        /// </summary>
        /// <returns></returns>
        public int GetTreePosition()
        {
            // The position comes from the status object, not from the node's index in its parent's
            // Nodes.
            return m_ParamStatus.GetPosition();
        }
        /// <summary>
        /// Get if it's shared
        /// </summary>
        /// <returns>boolean</returns>
        public bool IsShared()
        {
            // The shared flag starts false and changes only through SetShared or by being copied
            // in Clone.
            return m_bShared;
        }
        /// <summary>
        /// Set if it's shared
        /// </summary>
        /// <param name="bShared">boolean</param>
        public void SetShared(bool bShared)
        {
            m_bShared = bShared;
        }
        /// <summary>
        /// Check if it's sharable
        /// </summary>
        /// <param name="strName">String</param>
        /// <returns>boolean</returns>
        public bool CanBeShared(string strName)
        {
            // A node is sharable when its status reports the same ident as strName; the comparison
            // itself belongs to HMIData.IsSameIdent.
            return m_ParamStatus.IsSameIdent(strName);
        }
        /// <summary>
        /// Shared flag
        /// </summary>
        private bool m_bShared = false;
        #endregion
    }
}
