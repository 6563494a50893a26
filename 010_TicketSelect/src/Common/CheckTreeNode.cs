/*
 * A tri-state check tree node. Setting IsChecked pushes a definite value down through every
 * descendant, then asks the parent to recompute itself from its children, which climbs up toward
 * the root. A null (mixed) value is never pushed down; it only comes from VerifyCheckState. Each
 * node that actually changes raises PropertyChanged, and handlers attach through a lock-free
 * compare-exchange loop.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;

namespace TicketSelect.Common
{
    internal class CheckTreeNode : INotifyPropertyChanged
    {

        #region 数据

        private bool? isChecked;
        private PropertyChangedEventHandler propertyChanged;
        private string textValue;
        private string codeValue;
        private string key;
        /// <summary>
        /// This is not filled in when a node is added to children, so callers must call SetParent
        /// or changes will not move upward.
        /// </summary>
        private CheckTreeNode parent;
        private ObservableCollection<CheckTreeNode> childNodes;

        #endregion


        public string text
        {
            get { return textValue; }
            set { textValue = value; }
        }

        public string code
        {
            get { return codeValue; }
            set { codeValue = value; }
        }

        public string GetKey()
        {
            return key;
        }

        public void SetKey(string value)
        {
            key = value;
        }

        public CheckTreeNode GetParent()
        {
            return parent;
        }

        public void SetParent(CheckTreeNode value)
        {
            parent = value;
        }

        public ObservableCollection<CheckTreeNode> children
        {
            get { return childNodes; }
            set { childNodes = value; }
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            // Returning on an unchanged value raises no event for this node and ends the cascade.
            // Once a parent's recomputed state matches its current state, nothing above it is
            // touched.
            if (value == isChecked)
            {
                return;
            }
            isChecked = value;

            // A null value is not copied to the children, so marking a node mixed leaves each
            // child's own state intact.
            if (updateChildren && isChecked.HasValue)
            {
                foreach (CheckTreeNode child in children)
                {
                    // updateParent is false so that the children do not each make this node
                    // recompute partway through the loop. This node notifies its own parent once,
                    // afterwards.
                    child.SetIsChecked(isChecked, true, false);
                }
            }

            if (updateParent && GetParent() != null)
            {
                // The parent recomputes and, through SetIsChecked with updateParent true, passes
                // the change on to its own parent.
                GetParent().VerifyCheckState();
            }

            // The event is raised only after the descendants and ancestors have been updated.
            OnPropertyChanged(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(4112));
        }

        /// <summary>
        /// Recomputes this node from its children. All equal gives that value; any mismatch gives
        /// null. For example, children true, true give true; children true, false give null. The
        /// loop breaks at the first mismatch.
        /// </summary>
        private void VerifyCheckState()
        {
            // Null when there are no children or on a mismatch; the method is reached only from a
            // child, so at least one exists there.
            bool? state = null;
            for (int i = 0; i < children.Count; i++)
            {
                bool? current = children[i].IsChecked;
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }

            // updateChildren is false so that a computed null, or a value the children already
            // hold, is not pushed back down onto them.
            SetIsChecked(state, false, true);
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public CheckTreeNode()
        {
            isChecked = false;
            // The collection starts empty rather than null, so the loops in SetIsChecked and
            // VerifyCheckState can run on a new node.
            children = new ObservableCollection<CheckTreeNode>();
        }


        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                var handler = propertyChanged;
                PropertyChangedEventHandler original;
                // The loop retries until no other thread replaced the field between the read and
                // the CompareExchange. Delegate.Combine builds a new delegate, so the old one is
                // swapped out whole.
                do
                {
                    original = handler;
                    var combined = (PropertyChangedEventHandler)(Delegate.Combine(original, value));
                    handler = Interlocked.CompareExchange(ref propertyChanged, combined, original);
                }
                while (handler != original);
            }
            remove
            {
                var handler = propertyChanged;
                PropertyChangedEventHandler original;
                do
                {
                    original = handler;
                    // Removal follows the same retry pattern, with Delegate.Remove dropping this
                    // handler from the chain.
                    var removed = (PropertyChangedEventHandler)(Delegate.Remove(original, value));
                    handler = Interlocked.CompareExchange(ref propertyChanged, removed, original);
                }
                while (handler != original);
            }
        }
        #endregion
    }
}
