namespace SandWars
{
    /// <summary>
    /// These factories wrap transitions so that conditions can be nested, e.g. And(a, Not(b)). Each
    /// combination calls IsTransitionValid on its parts with the same deltaTime.
    /// </summary>
    internal static class BooleanTransitions
    {
        /// <summary>
        /// Transition allows only if the given transition is not valid
        /// </summary>
        public static FSMTransition Not(FSMTransition transition)
        {
            return new NotTransition(transition);
        }

        /// <summary>
        /// Transition allows only if both transitions are valid
        /// </summary>
        public static FSMTransition And(FSMTransition transition1, FSMTransition transition2)
        {
            return new AndTransition(transition1, transition2);
        }

        /// <summary>
        /// Transition allows even if just one of the transitions is valid
        /// </summary>
        public static FSMTransition Or(FSMTransition transition1, FSMTransition transition2)
        {
            return new OrTransition(transition1, transition2);
        }

        /**
         * Inner classses
         */
        private class NotTransition : FSMTransition
        {
            private FSMTransition transition;

            /// <summary>
            /// The actor is taken from the wrapped transition, so passing null throws
            /// NullReferenceException.
            /// </summary>
            public NotTransition(FSMTransition transition)
                : base(transition.Actor)
            {
                this.transition = transition;
            }

            public override bool IsTransitionValid(float deltaTime)
            {
                return !transition.IsTransitionValid(deltaTime);
            }
        }

        private class AndTransition : FSMTransition
        {
            private FSMTransition s1, s2;

            /// <summary>
            /// A combined transition has no actor of its own, so Actor is null here and in
            /// OrTransition.
            /// </summary>
            public AndTransition(FSMTransition s1, FSMTransition s2)
                : base(null)
            {
                this.s1 = s1;
                this.s2 = s2;
            }

            public override bool IsTransitionValid(float deltaTime)
            {
                // Note: Order is important since you get to to avoid evaluating the second statement
                return s1.IsTransitionValid(deltaTime) && s2.IsTransitionValid(deltaTime);
            }
        }

        private class OrTransition : FSMTransition
        {
            private FSMTransition s1, s2;

            public OrTransition(FSMTransition s1, FSMTransition s2)
                : base(null)
            {
                this.s1 = s1;
                this.s2 = s2;
            }

            public override bool IsTransitionValid(float deltaTime)
            {
                // Note: Order is important since you get to to avoid evaluating the second statement
                return s1.IsTransitionValid(deltaTime) || s2.IsTransitionValid(deltaTime);
            }
        }
    }
}
