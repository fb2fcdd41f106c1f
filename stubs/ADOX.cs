// Stand-in for ADOX and ADODB, the Windows COM libraries that create an Access database, which no
// package registry serves and which need the Jet engine of Windows. It holds only what
// ViewModel.CreateDatabase calls (nothing in the viewer calls that method): the schema objects
// keep what is put in them, while creating a database file or opening a connection is refused.
using System;
using System.Collections.Generic;

namespace ADOX
{
	public enum DataTypeEnum
	{
		adInteger = 3,
		adBoolean = 11,
		adVarWChar = 202
	}

	public enum KeyTypeEnum
	{
		adKeyPrimary = 1
	}

	public interface Catalog
	{
		object ActiveConnection { get; set; }
		Tables Tables { get; }
		object Create(string ConnectString);
	}

	public class CatalogClass : Catalog
	{
		private readonly Tables m_Tables = new Tables();

		public object ActiveConnection { get; set; }

		public Tables Tables
		{
			get { return m_Tables; }
		}

		public object Create(string ConnectString)
		{
			throw new NotSupportedException("Creating an Access database needs ADOX on Windows.");
		}
	}

	public class Tables : List<object>
	{
		public void Append(object Item)
		{
			Add(Item);
		}
	}

	public class Table
	{
		private readonly Columns m_Columns = new Columns();
		private readonly Keys m_Keys = new Keys();

		public Catalog ParentCatalog { get; set; }
		public string Name { get; set; }

		public Columns Columns
		{
			get { return m_Columns; }
		}

		public Keys Keys
		{
			get { return m_Keys; }
		}
	}

	public class Column
	{
		private readonly Properties m_Properties = new Properties();

		public Catalog ParentCatalog { get; set; }
		public string Name { get; set; }
		public DataTypeEnum Type { get; set; }

		public Properties Properties
		{
			get { return m_Properties; }
		}
	}

	public class Columns : List<object>
	{
		/// <summary>
		/// Item is a Column or the name of a new one.
		/// </summary>
		public void Append(object Item, DataTypeEnum Type, int DefinedSize)
		{
			Add(Item);
		}
	}

	public class Keys : List<object>
	{
		public void Append(object Item, KeyTypeEnum Type, object Column, string RelatedTable, string RelatedColumn)
		{
			Add(Item);
		}
	}

	public class Property
	{
		public object Value { get; set; }
	}

	public class Properties
	{
		private readonly Dictionary<string, Property> m_Items = new Dictionary<string, Property>();

		public Property this[string name]
		{
			get
			{
				if (!m_Items.ContainsKey(name))
					m_Items[name] = new Property();
				return m_Items[name];
			}
		}
	}
}

namespace ADODB
{
	public class Connection
	{
		public void Open(string ConnectionString, string UserID, string Password, int Options)
		{
			throw new NotSupportedException("Opening an Access database through ADODB needs Windows.");
		}

		public void Close()
		{
		}
	}
}
