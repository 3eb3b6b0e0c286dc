/*
 * Attribute that can be placed any number of times on any target, each instance carrying one
 * free-text description.
 */
namespace LorviVio.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ExtendedDescription : Attribute
    {
        public string Description;
        public ExtendedDescription(string description)
        {
            Description = description;
        }
    }
}
