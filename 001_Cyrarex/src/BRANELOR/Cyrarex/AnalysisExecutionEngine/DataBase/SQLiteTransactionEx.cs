using BRANELOR.Cyrarex.Util;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using Wintellect.Threading.ResourceLocks;

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine.DataBase
{
	/// <summary>
	/// SQLite transaction manager with optional nested transactions support. Can do a lot more useful things than regular “System.Data.SQLite.SQLiteTransaction”.
	/// </summary>
	internal sealed class SQLiteTransactionEx:IDisposable
	{
		#region Global variables
		/// <summary>
		/// Current SQL transaction, null if there is none.
		/// </summary>
		private SQLiteTransaction sqlTransaction;

		/// <summary>
		/// Marks for each nested scope whether it was already ended.
		/// </summary>
		private Dictionary<Int32,Boolean> transactionRolledBack;

		/// <summary>
		/// Marks for each nested scope whether it allows the SQL transaction to be committed.
		/// </summary>
		private Dictionary<Int32,Boolean> transactionCanBeCommited;

		/// <summary>
		/// Index of the innermost open scope, -1 if there is none.
		/// </summary>
		private Int32 transactionHandle;

		/// <summary>
		/// Thread safe access to the class members.
		/// </summary>
		private ResourceLock resourceLock;

		/// <summary>
		/// Connection used by the current SQL transaction.
		/// </summary>
		private SQLiteConnection sqlConnection;

		/// <summary>
		/// Set when the SQL transaction is finished, reset when a new one is started.
		/// </summary>
		private EventWaitHandle pendingRollbackReset;

		/// <summary>
		/// Builds the connection to use for a new SQL transaction.
		/// </summary>
		private Func<SQLiteConnection> connectionFactory;

		/// <summary>
		/// Optional debug reporter.
		/// </summary>
		private IDebugReporter debugReporter;

		/// <summary>
		/// Set when an ended scope refused the commit, reset when the SQL transaction is finished.
		/// </summary>
		private Boolean rollbackRequested;

		/// <summary>
		/// Set when EndScope ended a scope whose Dispose is still to come, so that Dispose does not end its parent.
		/// </summary>
		private Boolean scopeEndedBeforeDispose;
		#endregion

		#region Main code
		/// <summary>
		/// Create an instance for the connections specified by the factory.
		/// </summary>
		/// <param name="connectionFactory">A factory which is used to build a connection to use for the transaction.</param>
		/// <param name="debugReporter">An optional class to use for debug reporting, can make debugging somewhat easier.</param>
		public SQLiteTransactionEx(Func<SQLiteConnection> connectionFactory,IDebugReporter debugReporter=null)
		{
			if(connectionFactory==null)
				throw new ArgumentNullException("connectionFactory");

			resourceLock=new ReaderWriterResourceLock();
			pendingRollbackReset=new EventWaitHandle(false,EventResetMode.ManualReset);

			this.connectionFactory=connectionFactory;
			this.debugReporter=debugReporter;

			sqlTransaction=null;
			transactionHandle=-1;//no transaction
			transactionRolledBack=new Dictionary<Int32,Boolean>();
			transactionCanBeCommited=new Dictionary<Int32,Boolean>();
		}


		/// <summary>
		/// Get current connection to use.
		/// </summary>
		public SQLiteConnection GetConnection()
		{
			using(resourceLock.WaitToRead())
				return sqlConnection;
		}


		/// <summary>
		/// Check if there’s already an open SQL transaction.
		/// </summary>
		private Boolean CheckIfThereIsSQLTransaction()
		{
			using(resourceLock.WaitToRead())
				return (sqlTransaction!=null);
		}

		/// <summary>
		/// Begin SQL transaction. If there are nested transactions, no new SQL transactions or connections will be created, they will be reused. Returns this, so it can be used inside using.
		/// </summary>
		/// <param name="canBeCommited">Does this SQL transaction can be successfully committed, or must be rolled back.</param>
		public SQLiteTransactionEx Begin(Boolean canBeCommited)
		{
			//If the transaction is rolled back, committing will still do the rollback, as the parent transaction (or the process itself) can’t know what happened with the child transaction in the using{}. Opposite might not be true, committing the transaction makes it impossible to rollback after that.

			using(resourceLock.WaitToWrite())
			{
				// Only the outermost Begin opens a connection and a SQL transaction. Nested calls
				// reuse both and only push a new scope.
				if(!CheckIfThereIsSQLTransaction())
				{
					sqlConnection=connectionFactory();
					if(sqlConnection!=null)
					{
						sqlTransaction=sqlConnection.BeginTransaction();
						// The event is reset only when a real SQL transaction starts. WaitForIdle
						// then blocks until the outermost scope ends, not merely an inner one.
						pendingRollbackReset.Reset();//here it should trigger only when starting a new SQL transaction
					}
				}

				// Scope entries are keyed by nesting depth, so 0 is the outermost scope. A depth
				// reused after the outermost scope ends overwrites the old entry.
				transactionHandle++;
				transactionRolledBack[transactionHandle]=false;
				// A scope begun with false blocks the commit until Complete is called on it.
				transactionCanBeCommited[transactionHandle]=canBeCommited;
			}

			return this;
		}



		/// <summary>
		/// End the innermost transaction scope. When the outermost scope ends, the SQL transaction is committed if every scope allows it, otherwise rolled back, and the connection is closed.
		/// </summary>
		public void EndScope()
		{
			using(resourceLock.WaitToWrite())
			{
				if(!CheckIfThereIsSQLTransaction())
				{
					DebugReport("Warning: attempted to commit, but no current transaction is present.");
					if(transactionHandle>=0 && !transactionRolledBack[transactionHandle])
					{
						transactionRolledBack[transactionHandle]=true;
						transactionHandle--;
					}
					if(-1==transactionHandle)
					{
						transactionRolledBack.Clear();
						transactionCanBeCommited.Clear();
					}
					return;
				}

				if(transactionHandle<0)
				{
					DebugReport("Warning: attempted to commit, but transaction handle is already equal to -1.");
					return;
				}

				// An explicit EndScope followed by Dispose does not reach here twice: the handle then
				// already points at the parent, so Dispose itself skips the second end.
				if(transactionRolledBack[transactionHandle])//this scope was already ended, nothing to do
					return;

				transactionRolledBack[transactionHandle]=true;
				if(!transactionCanBeCommited[transactionHandle])
					rollbackRequested=true;
				// The entry is only flagged, not removed. Its commit vote stays in the dictionary
				// until the outermost scope ends.
				transactionHandle--;
				scopeEndedBeforeDispose=true;


				// The commit or rollback decision is made only when the outermost scope ends.
				if(-1==transactionHandle)//do it only when this is the only transaction available
				{
#region Transaction
					if(sqlTransaction!=null)
					{
						// Every scope ever opened during this SQL transaction votes, including
						// inner scopes that already ended. For example, outer completed and inner
						// not completed gives {0:true, 1:false}, so the whole transaction rolls
						// back.
						if(!rollbackRequested && transactionCanBeCommited.Aggregate(true,(currentState,kvp)=>currentState&kvp.Value))
						{
							try
							{
								sqlTransaction.Commit();
							}catch(Exception exc)
							{
								DebugReport("Warning: attempted to commit, but encountered following exception: {0}",exc);
							}
						}else
						{
							// A count greater than 1 means at least one nested scope existed. In
							// that case the rollback may come from an inner scope rather than the
							// outermost one.
							if(transactionCanBeCommited.Count>1)
								DebugReport("Warning: rollback was requested from a nested transaction which is marked as uncommitable.");

							try
							{
								sqlTransaction.Rollback();
							}catch(Exception exc)
							{
								DebugReport("Warning: attempted to rollback, but encountered following exception: {0}",exc);
							}
						}

						// The transaction is disposed and waiters are released whether the commit
						// or rollback succeeded or threw.
						sqlTransaction.Dispose();
						sqlTransaction=null;
						pendingRollbackReset.Set();
					}
#endregion

#region Connection
					try
					{
						if(sqlConnection!=null)
						{
							DebugReport("Closing connection.");
							sqlConnection.Close();
						}
					}catch(Exception exc)
					{
						DebugReport("Warning: attempted to close the connection, but encountered following exception: {0}",exc);
					}finally
					{
						// The connection is cleared even if Close throws, so the next Begin always
						// builds a fresh connection from the factory.
						sqlConnection=null;
					}
#endregion

					// Votes are cleared so the next outermost Begin starts with no stale scopes.
					transactionRolledBack.Clear();
					transactionCanBeCommited.Clear();
					rollbackRequested=false;
					scopeEndedBeforeDispose=false;
				}
			}//lock
		}//EndScope()


		/// <summary>
		/// Mark the innermost transaction scope as completed, so it allows the SQL transaction to be committed.
		/// </summary>
		public void Complete()
		{
			using(resourceLock.WaitToWrite())
			{
				// Only the innermost open scope is marked. Completing a scope that already ended,
				// or one begun with true, changes nothing.
				if(transactionRolledBack[transactionHandle] || transactionCanBeCommited[transactionHandle])//already ended or completed, nothing to do
					return;

				transactionCanBeCommited[transactionHandle]=true;
			}
		}//Complete()


		/// <summary>
		/// Block until the current SQL transaction is finished or the time runs out.
		/// </summary>
		public Boolean WaitForIdle(TimeSpan timeSpan)
		{
			try
			{
				// This returns true once the last SQL transaction has finished and no new one has
				// started since.
				return pendingRollbackReset.WaitOne(timeSpan);
			}catch(Exception exc)
			{
				DebugReport("Warning: unexpected exception during waiting: {0}",exc);
			}

			return false;
		}//WaitForIdle(TimeSpan)


		/// <summary>
		/// End all open transaction scopes, so the SQL transaction and its connection are finished.
		/// </summary>
		public void EndAll()
		{
			using(resourceLock.WaitToWrite())
			{
				// Each EndScope pops one scope. The loop stops once the outermost scope has closed
				// the SQL transaction.
				while(CheckIfThereIsSQLTransaction())
					EndScope();
			}
		}//EndAll()


		/// <summary>
		/// End the innermost transaction scope.
		/// </summary>
		public void Dispose()
		{
			// Disposing without calling Complete first leaves this scope's vote as it was begun.
			// With false, this makes the whole SQL transaction roll back.
			using(resourceLock.WaitToWrite())
			{
				// A scope already ended by an explicit EndScope is not ended again, which would end its parent.
				if(!scopeEndedBeforeDispose)
					EndScope();
				scopeEndedBeforeDispose=false;
			}
		}//Dispose()
		#endregion

		#region Additional functions
		/// <summary>
		/// For debug reporting.
		/// </summary>
		private void DebugReport(String message,params Object[] args)
		{
			debugReporter?.DebugReport(String.Format("SQLiteTransactionEx: {0}",message),args);
		}//DebugReport(String,params Object[])
		#endregion
	}//class SQLiteTransactionEx
}//namespace BRANELOR.Cyrarex.AnalysisExecutionEngine.DataBase
