/*
 * Base for the DAOs below; Update does nothing, and the overrides call it last.
 */
namespace DAO
{
    public class DAO<T>
    {
        public virtual void Update(T t)
        {
        }
    }
}
