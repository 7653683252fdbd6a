/*
 * View model for a message dialog. The constructors turn a DialogType into button labels, enabled
 * buttons, a default button and a title. The overrides then translate how the dialog was left into
 * a DialogResult: OnAccepted and OnCanceled set Result from the dialog type, and Abort handles the
 * third button of a YesNoCancel dialog. EndInteraction fills in a result when none was chosen,
 * then hands off to the base class.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using EvtaTix.Ascent.Common.Enums;
using EvtaTix.Resources.Localization;
using GalaSoft.MvvmLight.Command;
using System;
using System.Reflection;

namespace EvtaTix.Ascent.Common.Wpf.Mvvm.Services
{
    // ReSharper disable once InconsistentNaming
    public class DialogViewModel : ModalViewModelBase
    {
        /// <summary>
        /// Prefixed to the Yes and No labels so that WPF treats the next character as an access
        /// key. The Cancel label of a YesNoCancel dialog gets no prefix.
        /// </summary>
        private const string AccessKeyIndicator = "_";

        #region constructor

        /// <summary>
        /// Unlike the other constructors, this one sets no message, title or dialog type and
        /// computes no default button.
        /// </summary>
        public DialogViewModel()
        {
            Initialize();
            Result = DialogResult.None;
        }

        public DialogViewModel(string msg)
            : this(msg, DialogType.OK)
        {
        }

        public DialogViewModel(string msg, DialogType dialogType)
            : this(msg, dialogType, null)
        {
        }

        /// <summary>
        /// Example: new DialogViewModel("Delete?", DialogType.YesNo) arrives here with a null
        /// title. It then reaches the full constructor with DialogImage.None and Default set to
        /// DialogResult.No by GetDefaultButton.
        /// </summary>
        public DialogViewModel(string msg, DialogType dialogType, string title)
            : this(msg, dialogType, title, DialogImage.None, GetDefaultButton(dialogType))
        {
        }

        /// <summary>
        ///     Keep image here to make it easy to upgrade apps or call the correct constructor by default.
        /// </summary>
     
        public DialogViewModel(string msg, DialogType dialogType, DialogImage image)
            : this(msg, dialogType, null, image, GetDefaultButton(dialogType))
        {
            
        }

        public DialogViewModel(string msg, DialogType dialogType, string title, DialogImage image)
            : this(msg, dialogType, title, image, GetDefaultButton(dialogType))
        {
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters")]
        public DialogViewModel(string msg, DialogType dialogType, string title, DialogImage image,
            DialogResult defaultButton)
        {
            // Initialize runs first so the switch below can overwrite its OK and Cancel labels.
            Initialize();
            Message = msg;
            Result = DialogResult.None;
            DialogType = dialogType;
            DialogImage = image;
            Default = defaultButton;


            if (string.IsNullOrEmpty(title))
            {
                // An empty or null title falls back to the AssemblyTitleAttribute of the entry
                // assembly. When there is no entry assembly, the title stays empty.
                Title = Assembly.GetEntryAssembly() != null
                    ? ((AssemblyTitleAttribute) Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(),
                        typeof(AssemblyTitleAttribute))).Title
                    : string.Empty;
            }
            else
            {
                Title = title;
            }

            // DialogType.OK matches no case, so it keeps only the OK button and the labels from
            // Initialize. OkCancel and Input keep the OK/Cancel labels but enable Cancel, and
            // Input also enables the input field.
            switch (dialogType)
            {
                case DialogType.OkCancel:
                    CancelEnabled = true;
                    break;

                case DialogType.YesNo:
                    CancelEnabled = true;
                    OkText = AccessKeyIndicator + CommonStrings.Yes;
                    CancelText = AccessKeyIndicator + CommonStrings.No;
                    break;

                case DialogType.YesNoCancel:
                    CancelEnabled = true;
                    AbortEnabled = true;
                    OkText = AccessKeyIndicator + CommonStrings.Yes;
                    CancelText = AccessKeyIndicator + CommonStrings.No;
                    AbortText = CommonStrings.Cancel;
                    break;

                case DialogType.Input:
                    CancelEnabled = true;
                    InputEnabled = true;
                    break;
            }
        }

        #endregion

        #region properties

        public DialogType DialogType { get; set; }
        public string Message { get; set; }
        public DialogResult Result { get; set; }
        public DialogResult Default { get; set; }

        public string Input { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

        public bool CancelEnabled { get; set; }
        public bool AbortEnabled { get; set; }
        public bool InputEnabled { get; set; }

        public string OkText { get; set; }
        public string CancelText { get; set; }
        public string AbortText { get; set; }

        /// <summary>
        ///     Gets or sets the type of the Message Dialog Image.
        /// </summary>
        /// <value>The type of the Message Dialog Image.</value>
        public DialogImage DialogImage { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// When set, EndInteraction uses this value instead of the per-type fallback if no result
        /// has been chosen.
        /// </summary>
        public DialogResult? DialogResultNoneReplacementValue { get; set; }


        /// <summary>
        ///     Gets the default button.
        /// </summary>
        /// <param name="type">The type.</param>
        private static DialogResult GetDefaultButton(DialogType type)
        {
            // Yes/No dialogs default to No and YesNoCancel dialogs to Cancel, while the OK-based
            // types default to OK. Any other type gets None.
            switch (type)
            {
                case DialogType.OK:
                case DialogType.OkCancel:
                case DialogType.Input:
                    return DialogResult.OK;
                case DialogType.YesNo:
                    return DialogResult.No;
                case DialogType.YesNoCancel:
                    return DialogResult.Cancel;
                default:
                    return DialogResult.None;
            }
        }

        #endregion

        private void Initialize()
        {
            OkText = CommonStrings.OK;
            CancelText = CommonStrings.Cancel;
            Height = 250;
            Width = 250;
        }

        #region overrides

        /// <summary>
        /// Accepting gives OK for OK-based dialogs and Yes for Yes/No dialogs; other types leave
        /// Result unchanged.
        /// </summary>
        protected override void OnAccepted()
        {
            switch (DialogType)
            {
                case DialogType.OK:
                case DialogType.OkCancel:
                case DialogType.Input:
                    Result = DialogResult.OK;
                    break;

                case DialogType.YesNo:
                case DialogType.YesNoCancel:
                    Result = DialogResult.Yes;
                    break;
            }
        }

        /// <summary>
        /// DialogType.OK has no case here, so cancelling it leaves Result unchanged.
        /// </summary>
        protected override void OnCanceled()
        {
            switch (DialogType)
            {
                case DialogType.OkCancel:
                case DialogType.Input:
                    Result = DialogResult.Cancel;
                    break;

                case DialogType.YesNo:
                case DialogType.YesNoCancel:
                    Result = DialogResult.No;
                    break;
            }
        }

        public override void EndInteraction()
        {
            // A result already set by accepting, cancelling or aborting is kept; only None is
            // replaced.
            if (Result == DialogResult.None)
            {
                if (DialogResultNoneReplacementValue.HasValue)
                {
                    Result = DialogResultNoneReplacementValue.Value;
                }
                else
                {
                    // Without a replacement value, closing counts as the negative choice: Cancel
                    // for OkCancel, Input and YesNoCancel, and No for YesNo. An OK dialog stays
                    // None.
                    switch (DialogType)
                    {
                        case DialogType.OkCancel:
                        case DialogType.Input:
                        case DialogType.YesNoCancel:
                            Result = DialogResult.Cancel;
                            break;

                        case DialogType.YesNo:
                            Result = DialogResult.No;
                            break;
                    }
                }
            }

            base.EndInteraction();
        }

        private void Abort()
        {
            // Only YesNoCancel turns the abort into Cancel; other dialog types keep their current
            // Result.
            if (DialogType == DialogType.YesNoCancel)
            {
                Result = DialogResult.Cancel;
            }

            EndInteraction(false);
        }

        #endregion

        #region commands

        private RelayCommand _abortCommand;

        /// <summary>
        /// Created on first access and reused afterwards, so every read of AbortCommand returns the
        /// same instance.
        /// </summary>
        public ICommand AbortCommand => _abortCommand ?? (_abortCommand = new RelayCommand(Abort, false));

        #endregion
    }
}
