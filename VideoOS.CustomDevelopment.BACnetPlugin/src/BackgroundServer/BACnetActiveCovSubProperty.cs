/*
 * Serves the ActiveCovSubscriptions property by rebuilding its value from the COV subscriptions of
 * a list of objects every time the property is read. The list is held by reference, so objects
 * that its owner adds or removes show up in the next read.
 */
using System.Collections.Generic;
using TeldeTor;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    public class BACnetActiveCovSubProperty : BACnetProperty
    {
        List<BACnetObject> _BACnetObjects;

        public BACnetActiveCovSubProperty(List<BACnetObject> objects) 
            : base(TeldeTor.Types.PropertyId.ActiveCovSubscriptions, TeldeTor.Types.AnyValue.New<List<TeldeTor.Types.CovSubscription>>(new List<TeldeTor.Types.CovSubscription>()))
        {
            _BACnetObjects = objects; // this class doesn't take ownership however
        }

        /// <summary>
        /// Concatenates each object's subscriptions in list order and skips objects that return
        /// null; an empty object list yields an empty list value.
        /// </summary>
        void RefreshValue()
        {
            List<TeldeTor.Types.CovSubscription> returnList = new List<TeldeTor.Types.CovSubscription>();
            List<TeldeTor.Types.CovSubscription> subscriptions = null;

            foreach (BACnetObject obj in _BACnetObjects)
            {
                subscriptions = obj.GetCovSubscriptions();
                if (subscriptions!= null)
                    returnList.AddRange(subscriptions);

            }

            UpdateValue(TeldeTor.Types.AnyValue.New<List<TeldeTor.Types.CovSubscription>>(returnList));
        }

        /// <summary>
        /// Refreshes before delegating, so the base class responds with the subscriptions as they
        /// are at this moment.
        /// </summary>
        public override void ReadRequest(TeldeTor.Types.ReadProperty.Indication ind)
        {
            RefreshValue();
            base.ReadRequest(ind);
        }

        public override TeldeTor.Types.AnyValue GetValue()
        {
            RefreshValue();
            return base.GetValue();
        }
    }
}
