// Stands in for MvvmLight (GalaSoft.MvvmLight), which no package registry serves here:
// only the members this library calls, and Register so that a sent message reaches its recipients.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace GalaSoft.MvvmLight
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var member = propertyExpression.Body as MemberExpression;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(member != null ? member.Member.Name : null));
        }
    }
}

namespace GalaSoft.MvvmLight.Messaging
{
    public class Messenger
    {
        private static readonly Messenger s_default = new Messenger();

        private readonly List<KeyValuePair<Type, Delegate>> m_recipients = new List<KeyValuePair<Type, Delegate>>();

        public static Messenger Default
        {
            get { return s_default; }
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (m_recipients)
            {
                m_recipients.Add(new KeyValuePair<Type, Delegate>(typeof(TMessage), action));
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            List<Delegate> actions;
            lock (m_recipients)
            {
                // MvvmLight holds registered actions weakly and, through this Register overload,
                // delivers only the exact message type; this stub keeps actions strongly and also
                // passes derived messages to base-type registrations.
                actions = m_recipients.Where(r => r.Key.IsAssignableFrom(typeof(TMessage))).Select(r => r.Value).ToList();
            }
            foreach (Delegate action in actions)
            {
                action.DynamicInvoke(message);
            }
        }
    }
}
