using System;

namespace Obvebex.MindFusion
{
    /// <summary>
    /// Declares accessibility of control's public and protected members.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class AccessAttribute : Attribute
    {
        AccessType access;

        /// <summary>
        /// Without an argument the attribute marks the member as internal.
        /// </summary>
        public AccessAttribute()
        {
            access = AccessType.Internal;
        }

        /// <summary>
        /// Sets the declared access explicitly; it can still be changed later through Access.
        /// </summary>
        public AccessAttribute(AccessType access)
        {
            this.access = access;
        }

        /// <summary>
        /// Gets or sets the type of access to member.
        /// </summary>
        public AccessType Access
        {
            get { return access; }
            set { access = value; }
        }        
    };
}
