/*
 * Attaches one read-only name to an enum declaration; the attribute is not inherited and is
 * allowed once per enum.
 */
using System;

namespace Obvebex.MindFusion
{
    [AttributeUsage(AttributeTargets.Enum, Inherited = false, AllowMultiple = false)]
    internal sealed class XmlElementNameAttribute : Attribute
    {
        string name;

        public XmlElementNameAttribute(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Has no setter, so the constructor's name never changes.
        /// </summary>
        public string Name
        {
            get { return name; }
        }
    }
}
