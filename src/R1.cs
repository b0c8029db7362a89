/*
 * An empty class with only a parameterless constructor.
 */
namespace SchemaMaker
{
    class R1
    {
        public R1()
        {
        }
    }
}
