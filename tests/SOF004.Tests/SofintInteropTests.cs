using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using RM.Lib;
using SOF004;
using Xunit;

namespace SOF004.Tests
{
	#region Classes called by name

	/// <summary>
	/// Called by name from the tests: the static Descartados counts Dispose calls over all
	/// instances, while _total belongs to one instance, so a result shows whether calls reached the
	/// same object.
	/// </summary>
	public class Contador : IDisposable
	{
		public static int Descartados;
		private int _total;

		/// <summary>
		/// Returns the running total: a fresh instance gives 2 for Somar(2), and a kept instance
		/// given 2 then 3 gives 5.
		/// </summary>
		public int Somar(int valor)
		{
			_total += valor;
			return _total;
		}

		public void Dispose()
		{
			Descartados++;
		}
	}
	#endregion

	public class SofintInteropTests
	{
		#region Helpers

		/// <summary>
		/// No database stands behind this string; it is enough wherever nothing is queried.
		/// </summary>
		private const String ConnStrSemBanco = "Provider=SQLOLEDB.1;Data Source=servidor;Initial Catalog=CorporeRM";

		/// <summary>
		/// Signs in with MDI handle 0, user "mestre" and context "CODCOLIGADA=1".
		/// </summary>
		private static SofintInterop Conectar(String connStr)
		{
			SofintInterop interop = new SofintInterop();
			interop.SyncContext(0, connStr, "mestre", "CODCOLIGADA=1");
			return interop;
		}

		private static String ExecuteMethod(SofintInterop interop, String assemblyName, String fullTypeName, String methodName, String methodParameters)
		{
			return interop.ExecuteMethod("RM", ConnStrSemBanco, "mestre", "CODCOLIGADA=1", assemblyName, fullTypeName, methodName, methodParameters);
		}
		#endregion

		#region Sign-in (SyncContext)

		[Fact]
		public void SyncContextSignsInWithoutProviderAndPicksTheDriver()
		{
			// An Oracle provider (MSDAORA) selects OracleDriver, while SQLOLEDB selects SqlDriver.
			Conectar("Provider=MSDAORA.1;Data Source=ORCL");
			Assert.Equal("RM.Lib.Data.OracleDriver", RMSSession.Context.DbDriver);

			SofintInterop interop = Conectar(ConnStrSemBanco);
			// The Provider part is dropped from the connection string kept in the session.
			Assert.Equal("Data Source=servidor;Initial Catalog=CorporeRM", RMSSession.Context.ConnectionString);
			Assert.Equal("RM.Lib.Data.SqlDriver", RMSSession.Context.DbDriver);
			Assert.Equal("mestre", RMSSession.Context.CodUsuario);
			Assert.True(RMSContextManager.IsAuthenticated());

			//  Same values: no new sign-in, unless the session's user has changed
			RMSSession.Context.DbDriver = null;
			interop.SyncContext(0, ConnStrSemBanco, "mestre", "CODCOLIGADA=1");
			// Only a sign-in sets DbDriver, so it staying null shows the repeated call did not
			// sign in.
			Assert.Null(RMSSession.Context.DbDriver);
			RMSSession.Context.CodUsuario = "outro";
			interop.SyncContext(0, ConnStrSemBanco, "mestre", "CODCOLIGADA=1");
			// With the user changed to "outro", the same call signs in again and restores both the
			// user and the driver.
			Assert.Equal("mestre", RMSSession.Context.CodUsuario);
			Assert.Equal("RM.Lib.Data.SqlDriver", RMSSession.Context.DbDriver);
		}
		#endregion

		#region Licence checks

		[Fact]
		public void LicenceChecksRefuse()
		{
			SofintInterop interop = new SofintInterop();
			Assert.False(interop.CheckEmergencyKey(ConnStrSemBanco, "mestre", "CODCOLIGADA=1"));
			Assert.Equal(-1, interop.CheckStartPsw("RM", ConnStrSemBanco, "mestre", "CODCOLIGADA=1"));
		}
		#endregion

		#region Execute

		[Fact]
		public void ExecuteShowsTheActionFormAtTheMdiBoundsAndClosesIt()
		{
			Form mdi = new Form();
			mdi.IsMdiContainer = true;
			mdi.Show();
			SofintInterop interop = new SofintInterop();

			// A null actionParams gives a window titled with the bare action name, and the next
			// call's title adds the parameters after a space.
			interop.Execute("RM", mdi.Handle.ToInt32(), 10, 20, 300, 200, ConnStrSemBanco, "mestre", "CODCOLIGADA=1", "FopFuncAction", null);
			interop.Execute("RM", mdi.Handle.ToInt32(), 10, 20, 300, 200, ConnStrSemBanco, "mestre", "CODCOLIGADA=1", "FopFuncAction", "CHAPA=00001");

			foreach (String title in new String[] { "FopFuncAction", "FopFuncAction CHAPA=00001" })
			{
				Form form = null;
				// Searches every open form for the title, and the last match wins.
				foreach (Form open in Application.OpenForms)
				{
					if (open.Text == title)
					{
						form = open;
					}
				}
				Assert.NotNull(form);
				// The action window takes the left, top, width and height passed to Execute as its
				// bounds.
				Assert.Equal(new Rectangle(10, 20, 300, 200), form.Bounds);
				form.Close();
				Assert.True(form.IsDisposed);
			}
			mdi.Close();
		}
		#endregion

		#region Class methods by name

		[Fact]
		public void ExecuteMethodCallsAClassByAssemblyPathFileNameOrBroker()
		{
			SofintInterop interop = Conectar(ConnStrSemBanco);
			int descartados = Contador.Descartados;

			// The assembly is named by full path, by file name and by null. The results 2, 3 and 4
			// show that each call gets a fresh instance, and Descartados growing by 3 shows that
			// each call disposes it.
			Assert.Equal("2", ExecuteMethod(interop, typeof(Contador).Assembly.Location, typeof(Contador).FullName, "Somar", "2"));
			// RMSSession.Context is static, so these new instances still see the sign-in made by
			// Conectar.
			Assert.Equal("3", ExecuteMethod(new SofintInterop(), "SOF004.Tests.dll", typeof(Contador).FullName, "Somar", "3"));
			Assert.Equal("4", ExecuteMethod(new SofintInterop(), null, typeof(Contador).FullName, "Somar", "4"));
			Assert.Equal(descartados + 3, Contador.Descartados);
		}

		[Fact]
		public void CreateClassInstanceKeepsTheInstanceUntilDisposeClassInstance()
		{
			SofintInterop interop = Conectar(ConnStrSemBanco);
			interop.CreateClassInstance("RM", ConnStrSemBanco, "mestre", "CODCOLIGADA=1", typeof(Contador).Assembly.Location, typeof(Contador).FullName);
			// Read after CreateClassInstance so that only disposals made later are counted.
			int descartados = Contador.Descartados;

			Assert.Equal("2", ExecuteMethod(interop, typeof(Contador).Assembly.Location, typeof(Contador).FullName, "Somar", "2"));
			// 2 then 3 gives 5, so both calls reach the one kept instance and neither disposes it.
			Assert.Equal("5", ExecuteMethod(interop, typeof(Contador).Assembly.Location, typeof(Contador).FullName, "Somar", "3"));
			Assert.Equal(descartados, Contador.Descartados);

			interop.DisposeClassInstance("RM", ConnStrSemBanco, "mestre", "CODCOLIGADA=1", typeof(Contador).Assembly.Location, typeof(Contador).FullName);
			Assert.Equal(descartados + 1, Contador.Descartados);
		}

		[Fact]
		public void ExecuteMethodGivesThePortugueseErrors()
		{
			SofintInterop interop = Conectar(ConnStrSemBanco);

			RMSApplicationException e = Assert.Throws<RMSApplicationException>(() => ExecuteMethod(interop, "SOF004.Tests.dll", "SOF004.Tests.Inexistente", "Somar", "1"));
			Assert.Equal("Tipo 'SOF004.Tests.Inexistente' não foi encontrado no assembly.", e.Message);

			// "um" cannot become an int, and "1;2" splits on ';' into two arguments for a
			// one-parameter method; both failures are reported as the method not being found.
			e = Assert.Throws<RMSApplicationException>(() => ExecuteMethod(interop, "SOF004.Tests.dll", typeof(Contador).FullName, "Somar", "um"));
			Assert.Equal("O método Somar não foi encontrado na classe", e.Message);
			e = Assert.Throws<RMSApplicationException>(() => ExecuteMethod(interop, "SOF004.Tests.dll", typeof(Contador).FullName, "Somar", "1;2"));
			Assert.Equal("O método Somar não foi encontrado na classe", e.Message);
		}
		#endregion

		#region SQL

		[Fact]
		public void ExecSQLRunsTheQueryWithItsParametersAndReturnsTheRowsAsXml()
		{
			// GetTempFileName creates an empty file, which SQLite opens as an empty database.
			String banco = Path.GetTempFileName();
			try
			{
				SofintInterop interop = Conectar("Provider=SQLOLEDB.1;Data Source=" + banco + ";Initial Catalog=CorporeRM");

				// An empty parameter string binds no parameters.
				interop.ExecSQL("create table PFUNC (CHAPA text, NOME text)", 1, "P", "mestre", "");
				// "00001;Maria da Silva" splits on ';' into two values, bound in order to the '?'
				// markers.
				interop.ExecSQL("insert into PFUNC values (?, ?)", 1, "P", "mestre", "00001;Maria da Silva");
				interop.ExecSQL("insert into PFUNC values (?, ?)", 1, "P", "mestre", "00002;João Souza");
				String xml = interop.ExecSQL("select NOME from PFUNC where CHAPA = ?", 1, "P", "mestre", "00002");

				// The rows come back as DataSet XML with the table name as the row element, and
				// Replace matches the expected text to the platform's newline.
				Assert.Equal("<NewDataSet>\r\n  <PFUNC>\r\n    <NOME>João Souza</NOME>\r\n  </PFUNC>\r\n</NewDataSet>".Replace("\r\n", Environment.NewLine), xml);
				// Here parameters is null, and the missing table must still raise an error.
				Assert.ThrowsAny<Exception>(() => interop.ExecSQL("select * from INEXISTENTE", 1, "P", "mestre", null));
			}
			finally
			{
				File.Delete(banco);
			}
		}
		#endregion

		#region Security, workstation, idle, assembly resolve

		[Fact]
		public void GetExtSecurityWrapsAFilterInParentheses()
		{
			SofintInterop interop = Conectar(ConnStrSemBanco);
			// The coligada filter from the security server comes wrapped in parentheses.
			Assert.Equal("(PFUNC.CODCOLIGADA IN (0, 1))", interop.GetExtSecurity("PFUNC", true, 1, true, "P", "mestre"));
			// Coligada 0 yields no filter, and the result stays empty rather than becoming "()".
			Assert.Equal("", interop.GetExtSecurity("PFUNC", true, 0, true, "P", "mestre"));
		}

		[Fact]
		public void GetWorkStationIDNamesThisMachine()
		{
			Assert.Equal(Environment.MachineName, SofintInterop.GetWorkStationID());
		}

		[Fact]
		public void IdleRaisesTheWinFormsIdleEvent()
		{
			bool idle = false;
			EventHandler handler = delegate { idle = true; };
			Application.Idle += handler;
			// The handler is removed after the call so that it cannot fire during other tests.
			new SofintInterop().Idle();
			Application.Idle -= handler;
			Assert.True(idle);
		}

		[Fact]
		public void AssemblyResolveFindsAssembliesInLibPath()
		{
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			String libPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rmnet");
			Directory.CreateDirectory(libPath);
			// Emits an assembly RMNetSonda holding the public type Sonda and saves it only under
			// the rmnet folder, outside the base directory.
			AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("RMNetSonda"), AssemblyBuilderAccess.Save, libPath);
			builder.DefineDynamicModule("RMNetSonda", "RMNetSonda.dll").DefineType("Sonda", TypeAttributes.Public).CreateType();
			builder.Save("RMNetSonda.dll");

			// Constructing SofintInterop is all the test does before expecting assemblies in rmnet
			// to resolve, since Type.GetType with this assembly-qualified name finds nothing in
			// the base directory.
			new SofintInterop();
			Assert.NotNull(Type.GetType("Sonda, RMNetSonda"));
		}
		#endregion
	}
}
