/*
 * Defines two flag enums that describe how an implicit-use marker applies: what kind of use it
 * implies, and whether that use covers the marked entity, its members or both. Both enums carry
 * [Flags], so values combine with bitwise OR and are tested by masking.
 */
using System;

namespace IXTADOR.IxneLio.iOS.Annotations
{
    /// <summary>
    /// Valid values for AnalysisFlags of <see cref="UseByImplicitlyAttribute"/>.
    /// <para>
    /// Specifies, how attribute affects symbol marked with attribute.
    /// </para>
    /// </summary>
    /// <remarks>
    /// Values can be composed with OR operator.
    /// <para>
    /// <see cref="Default"/> is combination of <see cref="Access"/> and <see cref="Assign"/> and
    /// <see cref="InstantiatedWithFixedConstructorSignature"/>.
    /// </para>
    /// </remarks>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Evaluates to 7 (1 | 2 | 4). InstantiatedNoFixedConstructorSignature, which is 8, is left
        /// out and must be ORed in separately.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>Indicates implicit access to marked resource. No assignment or instantiation of type should be expected.</summary>
        Access = 1,
        /// <summary>Indicates implicit assignment to a member.</summary>
        Assign = 2,
        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>
        /// Indicates implicit instantiation of a type without explicit any constructors.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Says which part of a marked entity counts as used. Each value is a separate bit, so
    /// WithMembers passes a test for either bit.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>Entity marked with attribute and itself consedered used.</summary>
        Default = Itself,
        /// <summary>
        /// Default names Itself before Itself is declared, which C# allows, so Default equals 1 and
        /// WithMembers equals 3.
        /// </summary>
        Itself = 1,
        /// <summary>Members of entity marked with attribute are considered used.</summary>
        Members = 2,
        /// <summary>Entity marked with attribute and all its members considered used.</summary>
        WithMembers = Itself | Members,
    }
}
