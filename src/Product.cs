namespace LanmeLin
{
	// The product's details, from the product-details server or the built-in defaults.
	public class Product
	{
		public string pd_title, pd_version, pd_buyurl, pd_sales, pd_support, pd_helpurl, pd_support_url, pd_about_url, pd_contact_url, pd_demo_url, copyright, company, productCode;
	}

	// The licence read from the licence key file.
	public class Lisense
	{
		public string Product, Plan, email_id, machine_id, serial_no, start_date, expire_date, STATUS, signature;
	}
}
