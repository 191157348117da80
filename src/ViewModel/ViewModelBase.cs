using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    /// <summary>
    /// Base for view models, raising PropertyChanged either by name or from a property expression.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises a change notification indicating that a property value has changed.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises a change notification indicating that a property value has changed.
        /// </summary>
        /// <param name="property">Property that changed.</param>
        protected virtual void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            var propertyInfo = GetMemberInfo(property);

            RaisePropertyChanged(propertyInfo.Name);
        }

        private MemberInfo GetMemberInfo(Expression expression)
        {
            var lambdaExpression = (LambdaExpression)expression;

            MemberExpression memberExpression;

            // A body wrapped in a conversion (for example, boxing to object) is unwrapped first.
            // Any body that is not a member access throws InvalidCastException.
            if (lambdaExpression.Body is UnaryExpression)
            {
                var unaryExpression = (UnaryExpression)lambdaExpression.Body;
                memberExpression = (MemberExpression)unaryExpression.Operand;
            }
            else
            {
                memberExpression = (MemberExpression)lambdaExpression.Body;
            }

            return memberExpression.Member;
        }
    }
}
