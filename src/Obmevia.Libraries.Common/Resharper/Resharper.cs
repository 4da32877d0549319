using System;

// ReSharper disable once CheckNamespace

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    /// Values are distinct bits so they can be combined. Default is 1 | 2 | 4 = 7 and leaves out
    /// InstantiatedNoFixedConstructorSignature (8).
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Refers to members declared below it; the enum values are constants, so the order of
        /// declaration does not matter.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>Only entity marked with attribute considered used</summary>
        Access = 1,
        /// <summary>Indicates implicit assignment to a member</summary>
        Assign = 2,
        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>Indicates implicit instantiation of a type</summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Distinct bits, so WithMembers is 1 | 2 = 3.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Same value as Itself (1), so the two cannot be told apart once combined.
        /// </summary>
        Default = Itself,
        Itself = 1,
        /// <summary>Members of entity marked with attribute are considered used</summary>
        Members = 2,
        /// <summary>Entity marked with attribute and all its members considered used</summary>
        WithMembers = Itself | Members
    }

    /// <summary>Indicates that the marked symbol is used implicitly (e.g. via reflection)</summary>
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }

    /// <summary>Indicates that the attributes marked with it make their targets used implicitly</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
    }

    /// <summary>Indicates that the value of the marked element could never be <c>null</c></summary>
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>Indicates that a parameter is a path to a file or a folder within a web project</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathReferenceAttribute : Attribute
    {
    }

    /// <summary>Indicates that the method raises <c>INotifyPropertyChanged.PropertyChanged</c></summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
