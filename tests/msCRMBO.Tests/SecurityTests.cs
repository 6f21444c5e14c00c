/*
 * Tests that logon needs a passed licence, that the seeded admin/admin account logs on only with
 * its own password, how role permissions and the administrative flag decide checks, the full
 * create, change, deactivate and remove cycle of a user and its roles, and refusal of a new user
 * under a licence limit. Licence state is shared and global: each test sets it through
 * LicenceState before logging on, and Dispose resets it afterwards. The Collection attribute keeps
 * these tests from running in parallel with others in the same xUnit collection.
 */
using System;
using mivilio.CRM.Licensing.Exceptions;
using mivilio.CRM.Security;
using mivilio.CRM.Security.Exceptions;
using Xunit;

namespace mivilio.CRM.Tests
{
	/// <summary>
	/// Logon, users, roles and permissions (003, 012 over 005) against the SQL Server stand-in
	/// with the schema's seeded administrator admin/admin.
	/// </summary>
	[Collection("Licence")]
	public class SecurityTests : IDisposable
	{
		/// <summary>
		/// xUnit disposes the class after every test, so each test begins with no licence whatever
		/// the previous one set.
		/// </summary>
		public void Dispose()
		{
			LicenceState.None();
		}

		/// <summary>
		/// The licence must be passed before logon, because logon without one throws
		/// InvalidLicenseException.
		/// </summary>
		static ICRMUser LogonAdmin()
		{
			LicenceState.Passed();
			return CRMUser.GetCRMUser("admin", "admin");
		}

		[Fact]
		public void LogonIsRefusedWithoutLicence()
		{
			LicenceState.None();
			Assert.Throws<InvalidLicenseException>(delegate { CRMUser.GetCRMUser("admin", "admin"); });
		}

		[Fact]
		public void AdministratorLogsOnWithTheRightPasswordOnly()
		{
			ICRMUser admin = LogonAdmin();
			Assert.NotNull(admin);
			Assert.True(admin.Identity.IsAuthenticated);
			Assert.Equal("admin", admin.LogonID);
			Assert.True(admin.IsAdministrator);

			// A wrong password and an unknown logon both return null rather than throwing.
			Assert.Null(CRMUser.GetCRMUser("admin", "wrong"));
			Assert.Null(CRMUser.GetCRMUser("nobody", "admin"));
		}

		[Fact]
		public void AdministrativeRolePassesEveryCheckOthersOnlyTheirOwn()
		{
			ICRMUser admin = LogonAdmin();
			CRMRole role = new CRMRole(admin);
			role.AddPermission(new CRMPermission("Account", "ViewOwn"));
			Assert.True(role.HasPermission(new CRMPermission("Account", "ViewOwn")));
			Assert.False(role.HasPermission(new CRMPermission("Account", "ViewAll")));
			Assert.False(role.HasPermission(new CRMPermission("Contact", "ViewOwn")));

			// The administrative flag makes HasPermission true even for permissions never added to
			// the role.
			role.IsAdministrative = true;
			Assert.True(role.HasPermission(new CRMPermission("Account", "ViewAll")));
			Assert.True(admin.HasPermission(new CRMPermission("Note", "DeleteAll")));
		}

		[Fact]
		public void UserAndRoleAreCreatedChangedAndRemoved()
		{
			ICRMUser admin = LogonAdmin();
			// A logon built from eight GUID hex characters, reused in the role names, keeps
			// repeated runs against the same database from colliding.
			string logon = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);

			CRMRole role = new CRMRole(admin);
			role.Name = "Sales " + logon;
			role.AddPermission(new CRMPermission("Account", "ViewOwn"));
			role.Save();
			CRMRole other = new CRMRole(admin);
			other.Name = "Support " + logon;
			other.Save();

			CRMUser user = new CRMUser(admin);
			user.LogonID = logon;
			user.FirstName = "Jane";
			user.LastName = "Doe";
			user.Password = "secret";
			((CRMUserProfile)user.Profile).Company = "ACME";
			user.AddToRole(role);
			user.Save();

			// the new user logs on with the rights of its role, and is no administrator
			ICRMUser jane = CRMUser.GetCRMUser(logon, "secret");
			Assert.Equal("Jane Doe", jane.Name);
			Assert.Equal(role.Name, jane.Roles[0].Name);
			Assert.True(jane.HasPermission(new CRMPermission("Account", "ViewOwn")));
			Assert.False(jane.HasPermission(new CRMPermission("Account", "ViewAll")));
			// Creating a user needs rights that a non-administrator lacks, so the constructor
			// throws.
			Assert.Throws<NotEnoughRightsException>(delegate { new CRMUser(jane); });

			// a role with members can't be removed
			Assert.Throws<ApplicationException>(delegate { CRMRole.Remove(admin, role.UniqueID); });

			// changed by the administrator: name, role, password
			user = new CRMUser(admin, user.UniqueID);
			user.FirstName = "Janet";
			Assert.Equal("ACME", ((CRMUserProfile)user.Profile).Company);
			((CRMUserProfile)user.Profile).Company = "ACME Ltd";
			foreach (CRMRole r in user.Roles)
				user.RemoveFromRole(r);
			user.AddToRole(other);
			user.Save();
			user.SetPassword("changed");
			role = new CRMRole(admin, role.UniqueID);
			role.Description = "changed";
			role.Save();

			Assert.Null(CRMUser.GetCRMUser(logon, "secret"));
			jane = CRMUser.GetCRMUser(logon, "changed");
			Assert.Equal("Janet Doe", jane.Name);
			Assert.Equal("ACME Ltd", ((CRMUserProfile)jane.Profile).Company);
			// A count of exactly one shows the removal loop cleared the original role before the
			// new one was added.
			Assert.Equal(1, jane.Roles.Count);
			Assert.Equal(other.Name, jane.Roles[0].Name);
			Assert.Equal("changed", new CRMRole(admin, role.UniqueID).Description);
			// Saving only the description keeps the permissions the role had before.
			Assert.True(new CRMRole(admin, role.UniqueID).HasPermission(new CRMPermission("Account", "ViewOwn")));

			// deactivated: no logon
			user = new CRMUser(admin, user.UniqueID);
			user.IsActive = false;
			user.Save();
			Assert.Null(CRMUser.GetCRMUser(logon, "changed"));

			// removed
			CRMUser.Remove(admin, user.UniqueID);
			CRMRole.Remove(admin, role.UniqueID);
			Assert.Null(CRMUser.GetCRMUser(logon, "changed"));
			Assert.Null(CRMRole.GetRoles(admin).FindRoleByName(role.Name));
			Assert.NotNull(CRMRole.GetRoles(admin).FindRoleByName(other.Name));
		}

		[Fact]
		public void UserIsRefusedWhenTheUsersLimitIsReached()
		{
			LicenceState.Passed(1, -1, -1, false);
			ICRMUser admin = CRMUser.GetCRMUser("admin", "admin");
			int users = CRMUser.GetUsers(admin).Count;
			CRMUser user = new CRMUser(admin);
			user.LogonID = "overlimit";
			Assert.Throws<UsersLimitReachedException>(delegate { user.Save(); });
			// The refused Save leaves the user count unchanged.
			Assert.Equal(users, CRMUser.GetUsers(admin).Count);
		}
	}
}
