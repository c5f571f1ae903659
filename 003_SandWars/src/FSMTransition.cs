using SandWars;

namespace SandWars
{
    /// <summary>
    /// Represents the transition between one state to more states if
    /// a specified condition gets satisfied.
    /// </summary>
    public abstract class FSMTransition
    {
        /// <summary>
        /// Nothing in this class reads this flag. It is a plain stored value unless a subclass
        /// overrides Disabled.
        /// </summary>
        bool disabled;
        /// <summary>
        /// Actor using the transition
        /// </summary>
        public AiEnemy Actor
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Checks if the transition is disabled
        /// </summary>
        public virtual bool Disabled
        {
            get
            {
                return disabled;
            }
            set
            {
                disabled = value;
            }
        }

        /// <summary>
        /// These operators let conditions be written as expressions such as a &amp; !b. Each one
        /// returns a new FSMTransition.
        /// </summary>
        public static FSMTransition operator|(FSMTransition s1, FSMTransition s2)
        {
            return BooleanTransitions.Or(s1, s2);
        }

        public static FSMTransition operator &(FSMTransition s1, FSMTransition s2)
        {
            return BooleanTransitions.And(s1, s2);
        }

        public static FSMTransition operator !(FSMTransition s)
        {
            return BooleanTransitions.Not(s);
        }
        
        /// <summary>
        /// Checks if the given transition is valid, i.e. the condition is fulfilled.
        /// </summary>
        /// <param name="deltaTime">The time since last update</param>
        /// <returns>true if transition is valid, else false</returns>
        public abstract bool IsTransitionValid(float deltaTime);

        /// <summary>
        /// Creates an instance of the class
        /// </summary>
        /// <param name="actor">Actor performing the transition</param>
        public FSMTransition(AiEnemy actor)
        {
            Actor = actor;
        }
    }


}
