/*
 * Closes one document view by first asking the document host to save the view's file if it is
 * dirty, and removes the view only when that call returns true.
 */
using System;
using System.Linq;
using System.Windows.Input;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.Wind {
	public class DocumentCloseCommand : ICommand {
		IDocumentView _document;

		public DocumentCloseCommand(IDocumentView document) {
			_document = document;
		}

		#region ICommand Members

		public bool CanExecute(object parameter) {
			return true;
		}

		public void Execute(object parameter) {
			if (!App.DocumentHost.SaveDirtyDocuments(IEnumerableExt.AsEnumerable<string>(_document.FileItem.FullName), false))
				return;

			App.DocumentHost.RemoveDocument(_document);
		}

		/// <summary>
		/// Forwarding to RequerySuggested lets WPF re-query CanExecute on its own schedule.
		/// </summary>
		public event EventHandler CanExecuteChanged {
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		#endregion
		}
	}
