/*
 * Holds one license's status in plain settable fields. It flattens them into a fixed-order object
 * array for display, and on evaluation licenses it replaces the subscription end date with a
 * days-left message.
 */
using System;
using System.Security.Cryptography;
using Arction.Licensing;

namespace Licensing {
    //--- internal license status
    internal class LicenseInfo {

        private string expired;

        private int evaluationDaysLeft;
        private int expiredReason;

        private bool hasSupport;
        private bool isAcademic;
        private bool isEvaluation;
        private bool isFloating;

        private string licenseKey;

        private string product;
        private LicenseStatus status;
        /// <summary>
        /// If never set, this stays DateTime.MinValue, and ToValueArray still formats it as a short
        /// date.
        /// </summary>
        private DateTime subscriptionEnds;


        public LicenseInfo() { }


        internal string Expired {
            get { return expired; }
            set { expired = value; }
        }

        internal int EvaluationDaysLeft {
            get { return evaluationDaysLeft; }
            set { evaluationDaysLeft = value; }
        }

        internal int ExpiredReason {
            get { return expiredReason; }
            set { expiredReason = value; }
        }

        internal bool HasSupport {
            get { return hasSupport; }
            set { hasSupport = value; }
        }


        internal bool IsAcademic {
            get { return isAcademic; }
            set { isAcademic = value; }
        }


        internal bool IsEvaluation {
            get { return isEvaluation; }
            set { isEvaluation = value; }
        }


        internal bool IsFloating {
            get { return isFloating; }
            set { isFloating = value; }
        }

        internal string LicenseKey {
            get { return licenseKey; }
            set { licenseKey = value; }
        }

        internal string Product {
            get { return product; }
            set { product = value; }
        }

        internal LicenseStatus StatusAlf {
            get { return status; }
            set { status = value; }
        }

        internal DateTime SubscriptionEnds {
            get { return subscriptionEnds; }
            set { subscriptionEnds = value; }
        }



        /// <summary>
        /// The slot order is Expired, ExpiredReason, Product, IsEvaluation, subscription text,
        /// HasSupport, StatusAlf, IsFloating, IsAcademic, LicenseKey. IsFloating comes before
        /// IsAcademic, unlike the order of the locals above, so any consumer that reads by position
        /// depends on this exact order.
        /// </summary>
        internal object[] ToValueArray() {

            object arrobjValues = Expired;

            object objExpireReason = ExpiredReason;

            object objProduct = Product;

            object objIsEvaluation = IsEvaluation;

            // Formatted with the current culture's short date pattern, so the text varies by
            // locale.
            object strSubscriptionEndString = SubscriptionEnds.ToShortDateString();

            object objHasSupport = HasSupport;

            object objStatus = StatusAlf;

            object objIsAcademic = IsAcademic;

            object objLicenseKey = LicenseKey;

            var objIsFloating = IsFloating;

            // Evaluation overrides the date. With EvaluationDaysLeft of 12, the slot becomes "12"
            // followed directly by the StringsLic days message, with no separator added here.
            if (IsEvaluation) {
                strSubscriptionEndString = EvaluationDaysLeft.ToString() + StringsLic.MessageDaysUntilEvaluationExpire;
            }

            // Bools, ints and the status enum are boxed in this array, so callers must unbox each
            // one with its exact type, for example (int) for ExpiredReason.
            object[] values = new object[] {
                    arrobjValues,
                    objExpireReason,
                    objProduct,
                    objIsEvaluation,
                    strSubscriptionEndString,
                    objHasSupport,
                    objStatus,
                    objIsFloating,
                    objIsAcademic,
                    objLicenseKey
                };
            return values;
        }
    }

}
