/*
 * Declares a single read-only IsValid flag through which implementers report whether their state
 * is valid.
 */
namespace PelraLia.Eam.ConfigTool.ViewModels.Primitives {
    public interface IValidatable {
        bool IsValid { get; }
    }
}
