/*
 * Pairs a StaticEntity with the list that holds its wrapper, so the wrapper can report its own
 * position. It also re-raises the member's property changes under a Member. prefix.
 */
using Renledex.Core.Entity;
using System;
using System.Collections.Generic;

namespace Renledex.Core
{
    //Used to get the Index of a list member

    public class ListMember<T> : StaticEntity where T : StaticEntity
    {
        T member;
        IList<ListMember<T>> memberList;

        public ListMember(T mem, IList<ListMember<T>>memList )
        {
            Member = mem;
            MemberList = memList;

        }

        public T Member { get { return member; } set { SetField(ref member, value, member_PropertyChanged); } }
        void member_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("Member.{0}", e.PropertyName));
        }

        public IList<ListMember<T>> MemberList { get { return memberList; } set { SetField(ref memberList, value); } }

        /// <summary>
        /// Index is a linear IndexOf search for this wrapper, giving -1 when it is absent;
        /// DependsOn ties it to MemberList and Member.
        /// </summary>
        [Utilities.DependsOn("MemberList", "Member")]
        public int Index { get { return MemberList.IndexOf(this); } }


    }

}
