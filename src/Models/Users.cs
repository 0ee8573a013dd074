/*
 * Manages user models. Its nested Ref points to a user by integer id, serializes as that bare
 * integer, and keeps its hash equal to the id's string form. The user is looked up through a
 * session or a dictionary. The team id is resolved through the current session and cached once
 * found.
 */
using System.Collections.Generic;


namespace President.Models {
    public class Users : CollectionManager<UserModel> {
        public class Ref : CollectionManager<UserModel>.Ref, IHasTeamId, IHasUserId {
            public static readonly Ref empty = new Ref();

            public int id { get; private set; }

            /// <summary>
            /// Only a positive team id is cached. While the user is missing or has no team, this
            /// returns 0 and repeats the lookup on every call.
            /// </summary>
            int IHasTeamId.teamId {
                get {
                    if( m_teamId > 0 )
                        return m_teamId;

                    var u = GetValue( Session.current );
                    if( u == null )
                        return 0;

                    m_teamId = ((IHasTeamId)u).teamId;
                    return m_teamId;
                }
            }

            private int m_teamId;


            public Ref() { }
            public Ref( UserModel user ) : this( user.id ) { }
            public Ref( int id ) {
                this.id = id;
                m_hash = id.ToString();
            }

            /// <summary>
            /// Writes just the id, matching the int schema from GetSchema.
            /// </summary>
            public override object Serialize( SerializationContext ctx ) {
                return id;
            }

            public UserModel GetValue( Session session ) {
                return session.RetrieveUser( id );
            }

            public UserModel GetValue( Dictionary<int, UserModel> users ) {
                UserModel user = null;
                users.TryGetValue( id, out user );
                return user;
            }

            /// <summary>
            /// A null value leaves the id at its default, 0.
            /// </summary>
            public override void Deserialize( SerializationContext ctx, IDeserializationRoot o ) {
                if( o.isNull )
                    return;

                id = o.intValue;
                m_hash = id.ToString();
            }


            protected bool Equals( Users.Ref user ) {
                return this.IsSameUser( user );
            }

            protected bool Equals( UserModel user ) {
                return this.IsSameUser( user );
            }


            public static object GetSchema() {
                return typeof( int );
            }
        }

    }
}
