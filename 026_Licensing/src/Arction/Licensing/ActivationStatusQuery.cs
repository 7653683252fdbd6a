/*
 * Lists activation states a query can report; its default value is None.
 */
using Arction.Licensing;

namespace Arction.Licensing
{
    public enum ActivationStatusQuery
    {
        None,
        NotApplicable,
        Activated,
        Deactivated
    }
}
