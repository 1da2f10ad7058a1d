/*
 * Keeps a list of observers and calls update on them, passing itself, whenever a subclass calls
 * Notify.
 */
using System.Collections;

using PELVONIX.GUI;

namespace PELVONIX.Model
{
    public abstract class Subject
    {
        ArrayList observers = new ArrayList();
        
        protected Subject()
        {
        }

        public void AddObserver(Observer observer)
        {
            observers.Add(observer);
        }

        public void RemoveObserver(Observer observer)
        {
            // ArrayList.Remove drops only the first matching entry, so an observer added twice is
            // still notified once.
            observers.Remove(observer);
        }

        protected void Notify()
        {
            // Observers are called in the order they were added.
            foreach (Observer observer in observers)
            {
                observer.update(this);
            }
        }
    }
}
