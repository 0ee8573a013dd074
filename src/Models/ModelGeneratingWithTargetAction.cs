/*
 * Base for actions that work on an existing target model and also create a new model. The new
 * model's hash is generated in the public constructor and exposed through generatedModel.
 */
namespace President.Models
{
    public class ModelGeneratingWithTargetAction<T, U> : SingleTargetAction<U>
        where T : IHasHash
        where U : class, IHasHash, IHasVersion, new()
    {
        /// <summary>
        /// Serialized under "generatedHash" because the inherited target reference already uses the
        /// "hash" key.
        /// </summary>
        [SerializableField("generatedHash")]
        protected string m_hash;


        /// <summary>
        /// for Activator.Createinstance
        /// </summary>
        protected ModelGeneratingWithTargetAction()
        {

        }

        public ModelGeneratingWithTargetAction(U target)
            : base(target)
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
