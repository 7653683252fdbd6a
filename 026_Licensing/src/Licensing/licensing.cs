/*
 * Defines a Windows Forms control that shows a message above a progress bar, and a record that
 * pairs a string payload with a key, creation and expiry times and an optional property table. The
 * panel's layout comes from values read through BlobReader and StringTable. Its second constructor
 * fills the controls only after that layout is built.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Licensing {
    internal class ProgressPanel : System.Windows.Forms.UserControl {
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.ComponentModel.IContainer components = null;

        internal ProgressPanel() {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the label and bar exist before they are
        /// set; value is clamped down to maximum, then checked against a BlobReader lower bound.
        /// </summary>
        internal ProgressPanel(string message, int value, int maximum)
            : this() {
            if (value > maximum) {
                value = maximum;
            }

            if (value < BlobReader.ReadInt32(19665)) {
                value = BlobReader.ReadInt32(19669);
            }

            messageLabel.Text = message;
            progressBar.Minimum = BlobReader.ReadInt32(19673);
            progressBar.Maximum = maximum;
            // Value is assigned after Minimum and Maximum because ProgressBar rejects a value
            // outside the range already in place.
            progressBar.Value = value;
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            messageLabel = new System.Windows.Forms.Label();
            progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();

            messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(BlobReader.ReadInt32(19597)));
            messageLabel.TextAlign = ((System.Drawing.ContentAlignment)(BlobReader.ReadInt32(19601)));
            messageLabel.Location =
                new System.Drawing.Point(BlobReader.ReadInt32(19605),
                    BlobReader.ReadInt32(19609));
            messageLabel.Name = StringTable.GetString(29389);
            messageLabel.Size =
                new System.Drawing.Size(BlobReader.ReadInt32(19613),
                    BlobReader.ReadInt32(19617));
            messageLabel.TabIndex = BlobReader.ReadInt32(19621);
            messageLabel.Text = StringTable.GetString(29410);
            messageLabel.TextAlign =
                ((System.Drawing.ContentAlignment)(BlobReader.ReadInt32(19625)));

            progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(BlobReader.ReadInt32(19629)));
            progressBar.Location =
                new System.Drawing.Point(BlobReader.ReadInt32(19633),
                    BlobReader.ReadInt32(19637));
            progressBar.Name = StringTable.GetString(29421);
            progressBar.Size =
                new System.Drawing.Size(BlobReader.ReadInt32(19641),
                    BlobReader.ReadInt32(19645));
            progressBar.TabIndex = BlobReader.ReadInt32(19649);

            Controls.Add(progressBar);
            Controls.Add(messageLabel);
            this.Name = StringTable.GetString(29428);
            this.Size =
                new System.Drawing.Size(BlobReader.ReadInt32(19653),
                    BlobReader.ReadInt32(19657));
            this.ResumeLayout(BlobReader.ReadInt32(19661) != 0);
        }
    }

    internal class CacheEntry {
        internal string payload;
        internal DateTime created;
        internal DateTime expires;
        internal string key;
        internal Hashtable properties;

        /// <summary>
        /// The payload and properties fields are left null here; Payload has no setter, so only
        /// internal code assigning the field fills it.
        /// </summary>
        internal CacheEntry(string key, DateTime created,
            DateTime expires) {
            this.key = key;
            this.created = created;
            this.expires = expires;
        }

        public string Payload {
            get { return payload; }
        }

        public DateTime Created {
            get { return created; }
        }

        public DateTime Expires {
            get { return expires; }
        }

        public string Key {
            get { return key; }
        }

        /// <summary>
        /// Creates the Hashtable on first read, so after any read of this property HasProperties
        /// compares the table's count.
        /// </summary>
        public IDictionary Properties {
            get {
                if (properties == null) {
                    properties = new Hashtable();
                }

                return properties;
            }
        }

        /// <summary>
        /// Compares the count with a BlobReader threshold when a table exists, and otherwise
        /// returns a BlobReader-derived flag without allocating a table.
        /// </summary>
        internal bool HasProperties {
            get {
                if (properties != null) {
                    return properties.Count > BlobReader.ReadInt32(19677);
                }

                return BlobReader.ReadInt32(19681) != 0;
            }
        }
    }
}
