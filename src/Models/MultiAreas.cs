/*
 * A collection manager of area models that adds no behavior.
 */
namespace President.Models
{
    public class MultiAreas : CollectionManager<AreaModel>
    {
        public MultiAreas()
        {
        }
    }

}
