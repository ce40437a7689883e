/*
 * Immutable record that pairs a Type with a string id and an integer version, set once in the
 * constructor.
 */
using System;

namespace Obvebex.MindFusion.Diagramming
{
    internal class ClassDescriptor
    {
        private Type _classType;
        private string _classId;
        private int _classVersion;

        /// <summary>
        /// Arguments are stored as given with no checks, so a null type or id is kept.
        /// </summary>
        public ClassDescriptor(Type classType, string classId, int classVersion)
        {
            _classType = classType;
            _classId = classId;
            _classVersion = classVersion;
        }

        public Type ClassType
        {
            get { return _classType; }
        }

        public string ClassId
        {
            get { return _classId; }
        }

        public int ClassVersion
        {
            get { return _classVersion; }
        }
    }
}
