using System.Text;

namespace CWSInstaller
{
    /// <summary>
    /// This interface will be implemented by mult-product installer components.
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        /// Get the current product's name.
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// Set the MainForm to current Product instance. The MainForm is for showing the message to user.
        /// </summary>
        MainForm MainForm { get; set; }

        /// <summary>
        /// Get or set the detected result.
        /// </summary>
        DetecedResult Results { get; set; }

        /// <summary>
        /// Find current the product on the computer.
        /// </summary>
        /// <returns>DetecedResult, indicating current product and its install level. If the level is notFound,
        ///  it represents the product is previously found, because it's only possible for upgrade or install.
        /// </returns>
        DetecedResult FindProduct();

        /// <summary>
        /// Uninstall Product
        /// </summary>
        /// <param name="errCode">the Error code 0 for success.</param>
        /// <returns>If succeed.</returns> 
        bool UninstallProduct(out int errCode);

        /// <summary>
        /// Install the product.
        /// </summary>
        /// <returns>If succeed.</returns>
        bool InstallProduct(StringBuilder result);
    }

}
