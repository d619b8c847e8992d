/*
 * Holds one outline tree node: a name, a provision read from an outline element, and links to
 * parent and children.
 */
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Document;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public class OutlineNode
    {
        public string Name { get; private set; }
        public Provision OutlineProvision { get; private set; }
        public OutlineNode Parent { get; private set; }
        public List<OutlineNode> Children { get; private set; }

        public OutlineNode()
        {
            Children = new List<OutlineNode>();
        }

        /// <summary>
        /// This does not set Parent or add the node to any parent's Children; callers link nodes
        /// separately through SetParent and Children.
        /// </summary>
        public OutlineNode(Element outlineItem, string name)
        {
            Children = new List<OutlineNode>();
            Name = name;
            OutlineProvision = outlineItem.GetOutlineProvision();
        }

        public void SetParent(OutlineNode parent )
        {
            this.Parent = parent;
        }

        /// <summary>
        /// A null argument never matches, even when this node's own provision is null, as with
        /// nodes from the parameterless constructor.
        /// </summary>
        public bool IsMatch(Provision elementOutlineProvision)
        {
            if(elementOutlineProvision != null)
                return 
                    OutlineProvision == elementOutlineProvision;
            return false;
        }
    }
}
