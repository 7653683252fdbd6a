/*
 * Edits one triangle-wave entry. Each change in the numeric boxes or the enable check box is
 * written into the Triangle object, and TriangleChanged is raised with that object.
 * LoadFromTriangle pushes the object's values back into the controls while event handling is
 * switched off. The delete button only raises RemoveRequested, so the listener must remove the row
 * itself.
 */
using System;
using System.Windows.Forms;
using Arction.SignalTools;
using Arction.WPF.SignalTools;

namespace App.TriangleEditors
{
    //=============================================================
    [System.ComponentModel.ToolboxItem(false)]
	internal partial class TriangleEditor : UserControl
	{
        /// <summary>
        /// Set only while LoadFromTriangle fills the controls, so the ValueChanged and
        /// CheckedChanged handlers it triggers neither overwrite Triangle nor raise
        /// TriangleChanged.
        /// </summary>
        private bool disableEvents;

        internal TriangleComponent Triangle = new TriangleComponent();

        public TriangleEditor()
        {
			InitializeComponent();
		}

        /// <summary>
        /// Copies every control value into Triangle at once, converting decimal to double, so after
        /// any single change the object matches the whole row.
        /// </summary>
        private void OnChange()
        {
            Triangle.m_bEnabled = checkEnable.Checked;
            Triangle.m_dAmplitude = (double)numAmplitude.Value;
            Triangle.m_dOffset = (double)numOffset.Value;
            Triangle.m_dFrequency = (double)numFreq.Value;
            Triangle.m_dDelayMs = (double)numDelayMs.Value;
            Triangle.m_dSymmetry = (double)numSymmetry.Value;
        }

        void numberChanged(object sender, EventArgs e)
        {
	        if (!disableEvents)
	        {
		        OnChange();
		        if (TriangleChanged != null)
			        TriangleChanged(this, Triangle);
	        }
        }

        void checkEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (!disableEvents)
            {
                OnChange();
                if (TriangleChanged != null)
					TriangleChanged(this, Triangle);
			}
		}


        internal delegate void TriangleChangedHandler(object sender, TriangleComponent triangleComponent);
        internal event TriangleChangedHandler TriangleChanged;

        void buttonDelete_Click(object sender, EventArgs e)
        {
            if (RemoveRequested != null)
                RemoveRequested(this);
        }

        internal delegate void RemoveRequestedHandler(object sender);
        internal event RemoveRequestedHandler RemoveRequested;

        internal void LoadFromTriangle()
        {
            disableEvents = true;
            checkEnable.Checked = Triangle.m_bEnabled;
            numAmplitude.Value = (decimal)Triangle.m_dAmplitude;
            numOffset.Value = (decimal)Triangle.m_dOffset;
            numFreq.Value = (decimal)Triangle.m_dFrequency;
            numDelayMs.Value = (decimal)Triangle.m_dDelayMs;
            // numSymmetry only allows 0 to 1, and assigning a Value above Maximum throws, so
            // symmetry is capped first: a stored 1.3 is shown as 1.
            decimal dSym = (decimal)Triangle.m_dSymmetry;
            if (dSym > 1) dSym = 1;
            numSymmetry.Value = dSym;
            disableEvents = false;
        }
    	
	}
}
