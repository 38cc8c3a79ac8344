/*
 * Base class for objects that raise INotifyPropertyChanged notifications. Handlers live in a
 * private event that can only be reached through the explicitly implemented interface event, so
 * subscribers must hold an INotifyPropertyChanged reference. The set helpers compare the stored
 * field with the new value and assign it only when it differs. They then either raise
 * PropertyChanged for the caller's property name or run a supplied action, and return whether
 * anything changed. String overloads compare ordinally, and other types use the default equality
 * comparer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;

namespace Utilities
{
    public abstract class Observable : INotifyPropertyChanged
    {
        /// -------------------------------------------------------------------------------------------------

        /// <summary>   Event queue for all listeners interested in  PropertyChanged events. </summary>

        private event PropertyChangedEventHandler m_propertyChanged;



        /// -------------------------------------------------------------------------------------------------

        /// <summary>   Event queue for all listeners interested in  PropertyChanged events. </summary>

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add => m_propertyChanged += value;
            remove => m_propertyChanged -= value;
        }



        /// <summary>
        /// Reads the member name from a lambda such as () =&gt; Title, which gives "Title"; a body
        /// that is not a member access, for example a method call, throws.
        /// </summary>
        protected static string GetMemberName<TEntity>(Expression<Func<TEntity>> propertySelector)
        {
            if (!(propertySelector.Body is MemberExpression memberExpression))
            {
                throw new InvalidOperationException("The property expression must have a body.");
            }

            return memberExpression.Member.Name;
        }



        protected void OnPropertyChanged(params string[] propertyNames)
        {
            // Copying the delegate to a local keeps the null check and the invocations on the same
            // handler list, even if another thread unsubscribes in between.
            var propertyChanged = m_propertyChanged;
            if (propertyChanged == null)
            {
                return;
            }

            // Raises one event per name in the given order; an empty array raises nothing.
            foreach (var propertyName in propertyNames)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given. Because
        /// the method is virtual, an override also intercepts the raises made by
        /// SetAndRaiseIfChanged.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            var propertyChanged = m_propertyChanged;
            if (propertyChanged == null)
            {
                return;
            }

            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }



        protected bool SetAndExecuteIfChanged<TValue>(ref TValue reference, TValue value, Action action)
        {
            // Equal values leave the field alone, skip the action and return false; for example,
            // setting 5 over 5 does nothing.
            if (EqualityComparer<TValue>.Default.Equals(reference, value))
            {
                return false;
            }

            reference = value;

            // The field is already updated when the action runs, so the action sees the new value;
            // a null action is allowed.
            action?.Invoke();

            return true;
        }



        protected bool SetAndExecuteIfChanged(ref string reference, string value, Action action)
        {
            // Ordinal comparison treats "a" and "A" as different, while two nulls count as equal
            // and change nothing.
            if (string.Equals(reference, value, StringComparison.Ordinal) == true)
            {
                return false;
            }

            reference = value;
            action?.Invoke();
            return true;
        }



        protected bool SetAndRaiseIfChanged<TValue>(ref TValue reference, TValue value, [CallerMemberName]string propertyName = null)
        {
            if (EqualityComparer<TValue>.Default.Equals(reference, value))
            {
                return false;
            }

            // Assigning before raising lets handlers that read the property get the new value.
            reference = value;
            OnPropertyChanged(propertyName);
            return true;
        }



        protected bool SetAndRaiseIfChanged(ref string reference, string value, [CallerMemberName]string propertyName = null)
        {
            // Uses the same ordinal rule as the string overload of SetAndExecuteIfChanged, so a
            // case-only change still raises the event.
            if (string.Equals(reference, value, StringComparison.Ordinal) == true)
            {
                return false;
            }

            reference = value;
            OnPropertyChanged(propertyName);
            return true;
        }



        /// -------------------------------------------------------------------------------------------------

        /// <summary>
        /// Simple helper method to ensure that only valid property names
        /// are passed in when we use notification to update the viewmodel.
        /// </summary>
        ///
        /// <exception cref="InvalidOperationException">   Thrown when the requested operation is invalid. </exception>
        ///
        /// <param name="propertyName">    Name of the property. </param>

        [Conditional("DEBUG"), DebuggerStepThrough]
        private void GuardAgainstInvalidProperty(string propertyName)
        {
            if(string.Equals(propertyName, "Item[]", StringComparison.Ordinal) == true)
            {
                return;
            }

            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                throw new InvalidOperationException("Invalid property name: " + propertyName);
            }
        }
    }
}
