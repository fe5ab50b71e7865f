/*
 * Wraps a single HID report for an event; the report is set once in the constructor and only read
 * afterwards.
 */
using ZENTELIX.USB;

namespace ZENTELIX.USB {
    internal sealed class HIDReportEventArgs {
        HIDReport report;

        public HIDReportEventArgs(HIDReport report) {
            this.Report = report;
        }

        public HIDReport Report {
            get { return this.report; }
            private set { this.report = value; }
        }
    }
}
