/*
 * Wraps a Resolver and looks up named values of three kinds through it: state values, system
 * values and query values. Each lookup returns the value when the resolver reports success and
 * otherwise throws. The exception message names the code with its marker ({=, {_ or {?) and the
 * product description taken from the resolver.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Library
{
    public class EvalRoot
    {
        public galrarix.Schema.State.List _stateValuesUser;

        /// <summary>
        /// Holds every lookup the Find methods perform; it is set by the constructor.
        /// </summary>
        public galrarix.Library.Resolver _resolver;

        public EvalRoot(Resolver resolver)
        {
            _resolver = resolver;
        }

        public object FindValueState(String code)
        {           
            object result;
            // The third argument is passed through to the resolver's state lookup as true.
            if (_resolver.GetStateValue(code,out result, true))
            {
                return result;
            }
            throw new Exception(
                "State Value {=" + code + "} was not found in Product " + _resolver._productItem.description.getText() + "\r\n");
        }

        /// <summary>
        /// Same pattern as FindValueState, but it asks the resolver for a system value; a false
        /// result leads to the throw below.
        /// </summary>
        public object FindSystemValues(String code)
        {           
            object result;
            if (_resolver != null && _resolver.GetSystemValue(code, out result))
            {
                return result;
            }
            throw new Exception(
                "System Value {_" + code + "} was not found in Product " + _resolver._productItem.description.getText() + "\r\n");
        }

        /// <summary>
        /// Query-value lookup; the thrown message marks the code with "{?" so it can be told apart
        /// from state and system values.
        /// </summary>
        public object FindQueryValues(String code)
        {
            object result;
            if (_resolver != null && _resolver.GetQueryValues(code, out result))
            {
                return result;
            }
            throw new Exception(
                "Query Value {?" + code + "} was not found in Product " + _resolver._productItem.description.getText() + "\r\n");
        }
    }
}
