/*
 * Models database rows generically. An entity stores one row's columns in a string-keyed
 * dictionary, a collection is a list of one entity type, and a table type binds an entity type to
 * its collection type through generic constraints. Each concrete entity, collection and table
 * class declared here adds no members, so each only names a type over the abstract bases.
 * AbstractCollection forwards each IList member to a private list that exists only after New has
 * been called, so New must run before any other member.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxnoTec.Server.Database.Tables
{
	public class ProposedQuestionEntity : AbstractEntity
	{
	}
	public class ProposedQuestionTable : AbstractTable<ProposedQuestionEntity, ProposedQuestionCollection>
	{
	}

	public class ProposedRightAnswerCollection : AbstractCollection<ProposedRightAnswerEntity>
	{
	}
	public class ProposedRightAnswerEntity : AbstractEntity
	{
	}
	public class ProposedRightAnswerTable : AbstractTable<ProposedRightAnswerEntity, ProposedRightAnswerCollection>
	{
	}

	public class QuestionCategoryCollection : AbstractCollection<QuestionCategoryEntity>
	{
	}
	public class QuestionCategoryEntity : AbstractEntity
	{
	}
	public class QuestionCategoryTable : AbstractTable<QuestionCategoryEntity, QuestionCategoryCollection>
	{
	}

	public class QuestionProposedQuestionCollection : AbstractCollection<QuestionProposedQuestionEntity>
	{
	}
	public class QuestionProposedQuestionEntity : AbstractEntity
	{
	}
	public class QuestionProposedQuestionTable : AbstractTable<QuestionProposedQuestionEntity, QuestionProposedQuestionCollection>
	{
	}

	public class QuestionRightAnswerCollection : AbstractCollection<QuestionRightAnswerEntity>
	{
	}
	public class QuestionRightAnswerEntity : AbstractEntity
	{
	}
	public class QuestionRightAnswerTable : AbstractTable<QuestionRightAnswerEntity, QuestionRightAnswerCollection>
	{
	}

	public class QuestionCollection : AbstractCollection<QuestionEntity>
	{
	}
	public class QuestionEntity : AbstractEntity
	{
	}
	public class QuestionTable : AbstractTable<QuestionEntity, QuestionCollection>
	{
	}

	public class UserAnswerCollection : AbstractCollection<UserAnswerEntity>
	{
	}
	public class UserAnswerEntity : AbstractEntity
	{
	}
	public class UserAnswerTable : AbstractTable<UserAnswerEntity, UserAnswerCollection>
	{
	}

	public class UserAvatarCollection : AbstractCollection<UserAvatarEntity>
	{
	}
	public class UserAvatarEntity : AbstractEntity
	{
	}
	public class UserAvatarTable : AbstractTable<UserAvatarEntity, UserAvatarCollection>
	{
	}

	public class UserBoosterCollection : AbstractCollection<UserBoosterEntity>
	{
	}
	public class UserBoosterEntity : AbstractEntity
	{
	}
	public class UserBoosterTable : AbstractTable<UserBoosterEntity, UserBoosterCollection>
	{
	}

	public class UserGameCollection : AbstractCollection<UserGameEntity>
	{
	}
	public class UserGameEntity : AbstractEntity
	{
	}
	public class UserGameTable : AbstractTable<UserGameEntity, UserGameCollection>
	{
	}

	public class UserPurchaseCollection : AbstractCollection<UserPurchaseEntity>
	{
	}
	public class UserPurchaseEntity : AbstractEntity
	{
	}
	public class UserPurchaseTable : AbstractTable<UserPurchaseEntity, UserPurchaseCollection>
	{
	}

	public class UserStatisticCollection : AbstractCollection<UserStatisticEntity>
	{
	}
	public class UserStatisticEntity : AbstractEntity
	{
	}
	public class UserStatisticTable : AbstractTable<UserStatisticEntity, UserStatisticCollection>
	{
	}

	public class UserCollection : AbstractCollection<UserEntity>
	{
	}
	public class UserEntity : AbstractEntity
	{
	}
	public class UserTable : AbstractTable<UserEntity, UserCollection>
	{
	}

	public class VkAuthCollection : AbstractCollection<VkAuthEntity>
	{
	}
	public class VkAuthEntity : AbstractEntity
	{
	}
	public class VkAuthTable : AbstractTable<VkAuthEntity, VkAuthCollection>
	{
	}


	public abstract class AbstractCollection<E> : IList<E> where E : AbstractEntity
	{
		/// <summary>
		/// Each member below dereferences this without a null check, so calls made before New throw
		/// NullReferenceException.
		/// </summary>
		private List<E> _rows;

		protected AbstractCollection()
		{
		}

		/// <summary>
		/// Replaces the list with an empty one, so a second call drops every row added so far.
		/// </summary>
		public void New()
		{
			_rows = new List<E>();
		}

		public int Count
		{
			get { return _rows.Count; }
		}

		public bool IsReadOnly
		{
			// A List<E> viewed as ICollection<E> reports false, so the collection is always
			// writable.
			get { return ((ICollection<E>) _rows).IsReadOnly; }
		}

		public E this[int index]
		{
			// Indexes outside 0 to Count-1 throw ArgumentOutOfRangeException from the list.
			get { return _rows[index]; }
			set { _rows[index] = value; }
		}

		public void RemoveAt(int index)
		{
			_rows.RemoveAt(index);
		}

		public void Add(E item)
		{
			_rows.Add(item);
		}

		public bool Remove(E item)
		{
			// Removes only the first match. The entities do not override Equals, so matching here
			// and in IndexOf and Contains is by reference.
			return _rows.Remove(item);
		}

		public int IndexOf(E item)
		{
			return _rows.IndexOf(item);
		}

		public void Insert(int index, E item)
		{
			// index may equal Count, which appends the item.
			_rows.Insert(index, item);
		}

		public void Clear()
		{
			_rows.Clear();
		}

		public bool Contains(E item)
		{
			return _rows.Contains(item);
		}

		public void CopyTo(E[] array, int arrayIndex)
		{
			_rows.CopyTo(array, arrayIndex);
		}

		public IEnumerator<E> GetEnumerator()
		{
			return ((IEnumerable<E>) _rows).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<E>) _rows).GetEnumerator();
		}
	}

	public abstract class AbstractEntity
	{
		/// <summary>
		/// Holds one row as column name to value. Values are untyped, so readers cast them, and
		/// names compare case-sensitively with the default string comparer.
		/// </summary>
		protected Dictionary<string, object> _fields;

		protected AbstractEntity()
		{
			_fields = new Dictionary<string, object>();
		}
		
		public object this[string key]
		{
			// Reading an unset column throws KeyNotFoundException, so check ContainsKey first.
			// Writing adds the column or overwrites it, so only the last value for a name is kept.
			get { return _fields[key]; }
			set { _fields[key] = value; }
		}

		public int Size
		{
			get { return _fields.Count; }
		}

		/// <summary>
		/// Keys and Values are live views of the dictionary rather than copies.
		/// </summary>
		public ICollection<string> Keys
		{
			get { return _fields.Keys; }
		}

		public ICollection<object> Values
		{
			get { return _fields.Values; }
		}

		public void Clear()
		{
			_fields.Clear();
		}

		public bool ContainsKey(string key)
		{
			return _fields.ContainsKey(key);
		}

		/// <summary>
		/// The class does not implement IEnumerable, yet foreach over an entity still compiles
		/// because C# binds to a public GetEnumerator; it yields column/value pairs.
		/// </summary>
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return ((IEnumerable<KeyValuePair<string, object>>) _fields).GetEnumerator();
		}
	}

	/// <summary>
	/// Holds no state; the new() constraints let code that is generic over a table create its
	/// entities and collections from E and C.
	/// </summary>
	public abstract class AbstractTable<E, C> where E : AbstractEntity, new() where C : AbstractCollection<E>, new()
	{
		protected AbstractTable()
		{
		}
	}
}
