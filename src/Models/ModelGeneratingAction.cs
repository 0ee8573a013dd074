/*
 * Base for actions that create a model. A fresh hash is generated when the action is built, and
 * generatedModel gives a reference to that hash so later actions can target the new model.
 */
namespace President.Models
{
    public class ModelGeneratingAction<T> : PresidentAction
        where T : IHasHash
    {
        [SerializableField("hash")]
        protected string m_hash;

        public ModelGeneratingAction()
        {
            m_hash = HashGenerator.defaultGenerator.Generate();
        }

        protected string hash
        {
            get
            {
                return m_hash;
            }
        }

        public CollectionManager<T>.Ref generatedModel
        {
            get
            {
                return new CollectionManager<T>.Ref(hash);
            }
        }
    }
}
