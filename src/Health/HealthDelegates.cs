/*
 * Callback signatures for damage, heal and death events; damage and heal carry the amount.
 */
namespace Health
{
    public delegate void OnDamageDelegate(float damage);
    public delegate void OnHealDelegate(float heal);
    public delegate void OnDeathDelegate();
}
