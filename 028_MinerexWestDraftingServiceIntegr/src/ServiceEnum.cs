namespace Minerex.West.Drafting.ServiceIntegration
{
    // SAML or OnePass
    public enum ReqestType
    {
        /// <summary>
        /// Members are numbered from zero by position, so reordering changes their values.
        /// </summary>
        OnePass,
        Token,
        Content,
        OnePassRegistration,
        Authenticate,
        Deauthenticate
    }

	// DEV, TA or PROD URLs
	public enum ServicesEnv
	{
		DEV,
		TA,
		PROD
	}

    /// <summary>
    /// None means no page is requested.
    /// </summary>
    public enum UIPage
    {
        None,
        Login,
        Registration,
        ChangePassword,
        NA
    }
}
