/*
 * Maps Handles to Parameter values on top of SmallSet. A new entry holding a fresh Parameter is
 * created whenever a handle is read or written for the first time.
 */
namespace Vault.Render
{
    public class Parameters : SmallSet<Handle, Parameter>
    {
        public Parameter this[Handle handle]
        {
            get
            {
                // Reading an absent handle inserts a default Parameter, so a lookup also grows the
                // set.
                int index = Find(handle);
                if (index < 0)
                {
                    index = Insert(handle, new Parameter());
                }
                return Values[index];
            }

            set
            {
                int index = Find(handle);
                if (index < 0)
                {
                    index = Insert(handle, new Parameter());
                }
                Values[index] = value;
            }
        }

        public Parameters() { }

        public Parameters(Parameters parameters)
            : base(parameters) { }
    }
}
