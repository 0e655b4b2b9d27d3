namespace Welririx.Billing {
	using Welririx.Resources;

	/// <summary>
	/// A delinquency scheme; the definition popup takes the collections agency to start the
	/// agency list at from it.
	/// </summary>
	public interface IDelinquencyScheme {
		IContactIdentity CollectionsAgency { get; }
	}

	public class DelinquencyScheme : IDelinquencyScheme {
		private IContactIdentity m_CollectionsAgency = new ContactIdentity();

		public IContactIdentity CollectionsAgency { get { return m_CollectionsAgency; } }
	}
}
