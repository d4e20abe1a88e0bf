/*
 * Base class for the creators. It holds the input object, the input's declared type and an output
 * list. CreateNodeList fills the list, callers read it back through OutputList, and AddNodeList
 * merges child results into it.
 */
using System;
using System.Collections.Generic;
using EA;
using SYMERIX.ClassStructure;

namespace SYMERIX.EAOutputClassStructure
{
    /*!
     * @brief   EAĀĺNodeX∑„…íBv‡w 
     */
    public abstract class EACreater
    {
        //--------------------------------------------------
        // ź®ÉüÆ
        //--------------------------------------------------
        #region ź®ÉüÆ
        protected object _input;            // Data
        protected EA.ObjectType _inputType; // Type

        /// <summary>
        /// Created together with the creator, so it is never null and starts empty.
        /// </summary>
        protected List<INode> _outputList = new List<INode>();

        public List<INode> OutputList
        {
            // Returns the list itself, so later additions by this creator are visible to whoever
            // holds it.
            get { return _outputList;}
        }
        #endregion

        public EACreater(object data, EA.ObjectType type)
        {
            _input = data;
            _inputType = type;
        }

        //--------------------------------------------------
        // ÉäÉXÉgćĚćŐ
        //--------------------------------------------------
        public abstract bool CreateNodeList(CREATENODELIST_TYPE cnlType);

        /// <summary>
        /// Appends in order without checking for duplicates.
        /// </summary>
        public void AddNodeList(List<INode> nodeList)
        {
            foreach (INode node in nodeList)
            {
                _outputList.Add(node);
            }
        }
    }
}
