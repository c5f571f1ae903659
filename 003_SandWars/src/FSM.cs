/*
 * Finite state machine of named states joined by directed edges, each guarded by a transition. The
 * first ChangeState or ForceChangeState call picks the starting state. Update needs a current
 * state: it runs that state's Update and then follows at most one outgoing edge. Every switch
 * calls OnExit on the old state before OnEnter on the new one. Edges are tried in the order
 * AddTransition added them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SandWars
{
    public class FSM
    {
        class StateNode
        {
            public string name;
            public List<StateEdge> connections;
            public FSMState state;
        }

        class StateEdge
        {
            public FSMTransition transition;
            public StateNode to;
        }

        Dictionary<string, StateNode> stateSpace;
        StateNode currentState;

        public FSM()
        {
            stateSpace = new Dictionary<string, StateNode>();
            currentState = null;
        }

        /// <summary>
        /// Duplicate names throw, though the same FSMState object may still be added under several
        /// names.
        /// </summary>
        public void AddState(FSMState state, string stateName)
        {
            if (stateSpace.ContainsKey(stateName))
                throw new ArgumentException("FSM already contains state, use different statename", "stateName");

            stateSpace.Add(stateName, new StateNode()
            {
                state = state,
                name = stateName,
                connections = new List<StateEdge>()
            });
        }

        /// <summary>
        /// Both endpoints must already exist. Repeated edges between the same pair are not
        /// rejected.
        /// </summary>
        public void AddTransition(FSMTransition transition, string from, string to)
        {
            if (!stateSpace.ContainsKey(from))
                throw new ArgumentException(from + " is not existant in statespace", from);

            if (!stateSpace.ContainsKey(to))
                throw new ArgumentException(to + " is not existant in statespace", to);

            //Add edge to node
            stateSpace[from].connections.Add(new StateEdge()
            {
                to = stateSpace[to],
                transition = transition
            });
        }

        /// <summary>
        /// With no current state, this enters any existing state and returns true, ignoring edges.
        /// Otherwise an unknown name throws KeyNotFoundException from stateSpace[state]. Only the
        /// first enabled edge to the target is checked, and the switch needs its transition to be
        /// valid and the target's StateChangeValid to agree.
        /// </summary>
        public bool ChangeState(string state, float deltaTime)
        {
            if (currentState == null)
            {
                if (!stateSpace.ContainsKey(state))
                    return false;

                currentState = stateSpace[state];
                currentState.state.OnEnter();
                return true;
            }

            StateEdge stateEdge;
            stateEdge = currentState.connections.Find(x => x.to == stateSpace[state] && !x.transition.Disabled);

            if (stateEdge == null) return false;

            if (stateEdge.transition.IsTransitionValid(deltaTime) &&
                stateEdge.to.state.StateChangeValid())
            {
                currentState.state.OnExit();
                currentState = stateEdge.to;
                currentState.state.OnEnter();
                return true;
            }

            return false;

        }

        /// <summary>
        /// Bypasses edges and validity checks. An unknown name is ignored, and naming the current
        /// state exits and re-enters it.
        /// </summary>
        public void ForceChangeState(string state)
        {
            if (stateSpace.ContainsKey(state))
            {
                if (currentState != null)
                    currentState.state.OnExit();

                currentState = stateSpace[state];
                currentState.state.OnEnter();
            }
        }

        public void Update(float deltaTime)
        {
            currentState.state.Update(deltaTime);
            // Here StateChangeValid is asked of the current state, not the target.
            // IsTransitionValid is evaluated only after both earlier checks pass, and the break
            // limits each Update to one switch.
            for (int i = 0; i < currentState.connections.Count; i++)
            {
                //checks if the transition is allowed to transit
                if (!currentState.connections[i].transition.Disabled
                    && currentState.state.StateChangeValid()
                    && currentState.connections[i].transition.IsTransitionValid(deltaTime))
                {
                    //exit current state and go to the next
                    currentState.state.OnExit();
                    currentState = currentState.connections[i].to;
                    currentState.state.OnEnter();
                    break;
                }
            }
        }

        public string CurrentStateName
        {
            get
            {
                // Empty before any state has been entered.
                if (currentState == null) return "";
                return currentState.name;
            }
        }
    }
}
