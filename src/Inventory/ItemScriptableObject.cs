/*
 * Declares the item interface with a primary and a secondary use, and the kinds of instant effect.
 */
namespace Inventory
{
    public interface IItem
    {
        void Use();
        void SecondaryUse();
    }
    
    public enum InstantType
    {
        Exp,
        Health
    }
}
