using System;

namespace RALVONO.Mobile.Helpers.Base
{
    /// <summary>
    /// Describes possible types of access to a collection.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>Method does not use or modify content of the collection.</summary>
        None = 0,
        /// <summary>Method only reads content of the collection but does not modify it.</summary>
        Read = 1,
        /// <summary>Method can change content of the collection but does not add new elements.</summary>
        ModifyExistingContent = 2,
        /// <summary>Method can add new elements to the collection.</summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    /// <summary>
    /// Marks members (methods, constructors, types, etc) which have to be taken into account when 
    /// calculating code usage
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default value, which is the same as <see cref="Access"/> + <see cref="Assign"/> +
        /// <see cref="InstantiatedWithFixedConstructorSignature"/>
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>Accessing this member counts as usage</summary>
        Access = 1,
        /// <summary>Assigning to this member counts as usage</summary>
        Assign = 2,
        /// <summary>Instantiation with fixed constructor signature counts as usage</summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>Instantiation without fixed constructor signature counts as usage</summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Marks members (methods, constructors, types, etc) which have to be taken into account when 
    /// calculating code usage
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>Mark type or member. Default value</summary>
        Default = Itself,
        /// <summary>Mark itself (marked type or member)</summary>
        Itself = 1,
        /// <summary>Mark members. Has no effect for members</summary>
        Members = 2,
        /// <summary>Mark itself and all of its members (applies to types only)</summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    /// The values are plain sequential numbers, not flags, so conditions cannot be combined;
    /// persisted or compared values depend on this order staying fixed.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>Indicates that the marked parameter or method invocation should be true.</summary>
        IS_TRUE = 0,
        /// <summary>Indicates that the marked parameter or method invocation should be false.</summary>
        IS_FALSE = 1,
        /// <summary>Indicates that the marked parameter or method invocation result should be null.</summary>
        IS_NULL = 2,
        /// <summary>Indicates that the marked parameter or method invocation result should be not null.</summary>
        IS_NOT_NULL = 3,
    }

}
