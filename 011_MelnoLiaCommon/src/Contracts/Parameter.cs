/*
 * Holds a named parameter value of any type plus a reload flag.
 */
namespace MelnoLia.Common.Contracts
{
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public bool ReloadFromFlash { get; set; }
    }
}
