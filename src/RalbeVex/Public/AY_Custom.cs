/*
 * Empty class with only a default constructor and no state or behavior.
 */
namespace RalbeVex.Public
{
    public class AY_Custom
    {
        public AY_Custom()
        {
        }
    }
}
