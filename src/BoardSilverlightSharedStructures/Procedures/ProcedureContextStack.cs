/*
 * A last-in, first-out stack of IAction frames stored in an ArrayList. The list is created on
 * first use and exposed as a data member. Pop does nothing on an empty stack, and Peek returns
 * null. Clear removes frames only down to the first unclearable action, while FullClear removes
 * all.
 */
using System.Collections;
using Procedures.Action;

namespace Procedures
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Single call stack
    /// </summary>
    /// 
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class ProcedureContextStack    
    {
        /// <summary>
        /// Created by the Stack getter on first access. Setting Stack to null makes the next access
        /// start a new empty list.
        /// </summary>
        private ArrayList m_Stack;

        public ProcedureContextStack() { }
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ArrayList Stack
        {
            get {
                if (m_Stack == null)
                {
                    m_Stack = new ArrayList();
                }
                return m_Stack;
            }
            set { m_Stack = value; }
        }

        public void Pop()
        {

            if (Stack.Count > 0)
            {                
                Stack.RemoveAt(Stack.Count - 1);
            }
        }

        public int Count { get { return Stack.Count; } }

        public IAction Peek()
        {
            if (Stack.Count > 0)
            {
                // The top element is cast to IAction. An element of another type added through
                // Stack throws here.
                return ((IAction)Stack[Stack.Count - 1]);
            }
            else
            {
                return null;
            }
        }
        public void Push(IAction frame)
        {
            Stack.Add(frame);           
        }

        //Carefull with this function
        public void Clear()
        {
            // Stops at the first frame marked UnclearableAction, or when the stack is empty. For
            // example, [A, U, B, C] with U unclearable pops C and B and leaves [A, U].
            while (Peek() != null && !Peek().UnclearableAction)
            {
                Pop();
            }
        }
        public void FullClear() 
        {
            // Unlike Clear, this also removes unclearable frames.
            Stack.Clear();             
        }
    }
}
