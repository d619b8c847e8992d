/*
 * Finds product names in one provision by looking next to each trademark, organization, brand or
 * generic jargon entry for quoted or capitalized terms in the same sentence. A term is accepted
 * when it lies within a configured count of content-bearing words. Each accepted term goes through
 * CreateProductName, which trims a working copy and stores it in the provision's product name
 * list. A newly stored name also causes a scan of the enclosing instrument for near-matching
 * capitalized terms. After a first match the search chains outward past it, taking more terms
 * while they stay close, and the constructor loads all limits first.
 */
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class ProductNamesFinder
	{
		#region Constructor
		public ProductNamesFinder( Provision provision )
		{
            m_provision = provision; 
            // Runs after the provision is stored and replaces the field initializer values with
            // configured ones, falling back to the same defaults.
            InitConfigurableVars();
		}

		#endregion
		/// <summary>Locates product names in the provision. Product names are form equivalents of
		/// some Brand and TM_Jargon.</summary>
		public void FindProductNames()
		{
            // All lists are read once from the provision; jargon entries are handled in list
            // order, and a term already stored is not added twice, so later entries only add new
            // names.
            JargonList productNames = Provision.JargonList;
            int outDistance;
            MainElement mainElement, mainElement2;
            MainElementList quoted = Provision.QuotedTerms;
            MainElementList caps = Provision.CapitalizedTerms;
            MainElementList parens = Provision.ParentheticalTerms;
            MainElementList sectionReferences = Provision.SectionReferences;
            MainElementList quickRefs = Provision.TextualSectionReferences; 
            Point point;

            foreach (Jargon jargon in productNames)
            {
                // Trademark and organization entries use m_distanceToTMJargon, whose default of 0
                // means the term must follow or precede the jargon with no content-bearing word
                // between. Brand entries use m_distanceToBrandJargon, default 1, allowing one such
                // word.
                if (jargon.HasType(JargonTypes.TM_JARGON) ||
                    jargon.HasType(JargonTypes.TM_ORGANIZATION) ||
                    jargon.HasType(JargonTypes.BRand))
                {
                    if (jargon.HasType(JargonTypes.TM_JARGON) ||
                        jargon.HasType(JargonTypes.TM_ORGANIZATION))
                    {
                        outDistance = m_distanceToTMJargon;
                    }
                    else
                    {
                        outDistance = m_distanceToBrandJargon;
                    }

                    //first look to the right for quoted text
                    point = jargon.Location.End;
                    // Takes the first quoted term after the jargon's end within the same sentence;
                    // a null result skips the rightward quoted search.
                    mainElement = quoted.FindElementOfTypeFromInSameSent(LocationType.QUOTES, point);
                    // A term is rejected when the textual section reference list reports a
                    // location within it, both here and for every chained candidate.
                    if (mainElement != null && !quickRefs.ContainsLocationWithin(mainElement.Location))
                    {
                        if (jargon.ContentBearingWordDistanceBetween(mainElement) <= outDistance)
                        {
                            MainElement thisOne = mainElement;
                            // The search point moves to the end of each accepted term, so the next
                            // lookup starts past it; the chain stops at the first candidate that
                            // fails or when no quoted term remains in the sentence.
                            point = mainElement.Location.End;
                            CreateProductName(mainElement);
                            MainElement found = quoted.FindElementOfTypeFromInSameSent(LocationType.QUOTES, point);
                            while (found != null )
                            {
                                if (IsAppropriateForChainedProductName(thisOne, found) && !quickRefs.ContainsLocationWithin(found.Location))
                                {
                                    thisOne = found;
                                    CreateProductName(found);
                                    point = thisOne.Location.End;
                                    found = quoted.FindElementOfTypeFromInSameSent(LocationType.QUOTES, point);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                    }
                    //then look to the left
                    point = jargon.Location.Start;
                    mainElement = quoted.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, point);
                    // Unlike the rightward search, the leftward quoted search also requires the
                    // term to start and end at the same sentence offset.
                    if (mainElement != null && mainElement.Location.Start.OffsetSentence == mainElement.Location.End.OffsetSentence && !quickRefs.ContainsLocationWithin(mainElement.Location))
                    {
                        // Arguments are in text order, left element first, so the distance is
                        // measured from the quoted term to the jargon.
                        if (mainElement.ContentBearingWordDistanceBetween(jargon) <= outDistance)
                        {
                            MainElement thisOne = mainElement;
                            // For leftward chaining the point moves to the start of each accepted
                            // term, so each lookup continues further left.
                            point = mainElement.Location.Start;
                            CreateProductName(mainElement);
                            MainElement found = quoted.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, point);
                            while (found != null)
                            {
                                if (IsAppropriateForChainedProductName(thisOne, found) && !quickRefs.ContainsLocationWithin(found.Location))
                                {
                                    thisOne = found;
                                    CreateProductName(found);
                                    point = thisOne.Location.Start;
                                    found = quoted.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, point);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    //first look to the right for caps
                    point = jargon.Location.End;
                    mainElement2 = caps.FindElementOfTypeFromInSameSent(LocationType.CAPS, point);
                    if (mainElement2 != null && !quickRefs.ContainsLocationWithin( mainElement2.Location))
                    {
                        // Capitalized terms longer than m_maximumProductWords are refused, default
                        // 6, so a seven-word capitalized phrase is never a product name; chained
                        // candidates face the same limit.
                        if (mainElement2.GetWordCount() <= m_maximumProductWords)
                        {
                            if (jargon.ContentBearingWordDistanceBetween(mainElement2) <= outDistance)
                            {
                                MainElement thisOne = mainElement2;
                                point = mainElement2.Location.End;
                                CreateProductName(mainElement2 );
                                MainElement found = caps.FindElementOfTypeFromInSameSent(LocationType.CAPS, point);
                                while (found != null )
                                {
                                    // Chaining here checks spacing and jargon through
                                    // IsAppropriateForChainedProductName, then applies the word
                                    // limit and the section reference check.
                                    if (IsAppropriateForChainedProductName(thisOne, found) && found.GetWordCount() <= m_maximumProductWords && !quickRefs.ContainsLocationWithin(found.Location))
                                    {
                                        thisOne = found;
                                        point = thisOne.Location.End;
                                        CreateProductName(found);
                                        found = caps.FindElementOfTypeFromInSameSent(LocationType.CAPS, point);
                                    }
                                    else
                                    {
                                        break;
                                    } 
                                }
                            }
                        }
                    }
                    //last look to the left for caps 
                    point = jargon.Location.Start;
                    mainElement2 = caps.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, point);
                    if (mainElement2 != null && !quickRefs.ContainsLocationWithin(mainElement2.Location) )
                    {
                        if ( mainElement2.GetWordCount() <= m_maximumProductWords)
                        {
                            if (mainElement2.ContentBearingWordDistanceBetween(jargon) <= outDistance)
                            {
                                MainElement thisOne = mainElement2;
                                point = mainElement2.Location.Start;
                                CreateProductName(mainElement2);
                                MainElement found = caps.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, point);
                                while (found != null  )
                                {
                                    if (IsAppropriateForChainedProductName(thisOne, found) && found.GetWordCount() <= m_maximumProductWords && !quickRefs.ContainsLocationWithin(found.Location))
                                    {
                                        thisOne = found;
                                        point = thisOne.Location.Start;
                                        CreateProductName(found);
                                        found = caps.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, point);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }				
				}
                else if (jargon.HasType(JargonTypes.GENERIC_JARGON))
                {

                    //first look to the left for quoted text
                    point = jargon.Location.Start;
                    // Generic jargon only searches leftward, for quoted and then capitalized
                    // terms, using m_distanceToEntityJargon instead of the trademark or brand
                    // spacing.
                    mainElement = quoted.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, point);
                    if (mainElement != null && mainElement.Location.Start.OffsetSentence == mainElement.Location.End.OffsetSentence && !quickRefs.ContainsLocationWithin(mainElement.Location))
                    {
                        if (mainElement.ContentBearingWordDistanceBetween(jargon) <= m_distanceToEntityJargon)
                        {
                            MainElement thisOne = mainElement;
                            point = mainElement.Location.Start;
                            CreateProductName(mainElement);
                            MainElement found = quoted.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, point);
                            while (found != null)
                            {
                                // Chaining for generic jargon only compares content-bearing
                                // distance against m_distanceToNextProduct and does not apply the
                                // jargon gap checks of IsAppropriateForChainedProductName.
                                if ((thisOne.ContentBearingWordDistanceBetween(found) <= m_distanceToNextProduct) && !quickRefs.ContainsLocationWithin(found.Location))
                                {
                                    thisOne = found;
                                    point = thisOne.Location.Start;
                                    CreateProductName(found);
                                    found = quoted.FindElementOfTypeBeforeInSameSent(LocationType.QUOTES, point);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    //last look to the left for caps 
                    point = jargon.Location.Start;
                    mainElement2 = caps.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, point);
                    if (mainElement2 != null && !quickRefs.ContainsLocationWithin(mainElement2.Location))
                    {
                        if (mainElement2.GetWordCount() <= m_maximumProductWords)
                        {
                            if (mainElement2.ContentBearingWordDistanceBetween(jargon) <= m_distanceToEntityJargon)
                            {
                                MainElement thisOne = mainElement2;
                                point = mainElement2.Location.Start;
                                CreateProductName(mainElement2);
                                MainElement found = caps.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, point);
                                while (found != null)
                                {
                                    // Each chained capitalized candidate must be within
                                    // m_distanceToNextProduct of the previous one and within the
                                    // word limit.
                                    if ((thisOne.ContentBearingWordDistanceBetween(found) <= m_distanceToNextProduct) && found.GetWordCount() <= m_maximumProductWords && !quickRefs.ContainsLocationWithin(found.Location))
                                    {
                                        thisOne = found;
                                        point = thisOne.Location.Start;
                                        CreateProductName(found);
                                        found = caps.FindElementOfTypeBeforeInSameSent(LocationType.CAPS, point);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }				
				}
			}
		}

        /// <summary>
        /// Loads the distances and word limit from configuration, falling back to the field
        /// defaults. The TM default is 0 and the others match the field initializers. The
        /// constructor calls it, so the configured values apply to every search.
        /// </summary>
        private void InitConfigurableVars()
        {
            m_distanceToTMJargon = AnalyzerParameter.GetValue("Product Name Identification:TMSpace", 0);
            m_distanceToBrandJargon  = AnalyzerParameter.GetValue("Product Name Identification:BrandSpace", 1);
            m_distanceToNextProduct = AnalyzerParameter.GetValue("Product Name Identification:DistanceToNextProduct", 1);
            m_maximumProductWords = AnalyzerParameter.GetValue("Product Name Identification:MaximumProductWords", 6);
            m_distanceToEntityJargon = AnalyzerParameter.GetValue("Product Name Identification:EntityJargonSpacing", 1);
        }

        /// <summary>
        /// Decides whether a candidate continues a chain from the previous product name. It rejects
        /// when the content-bearing gap exceeds m_distanceToNextProduct; otherwise it walks any
        /// naming-type jargon in the gap from left to right, summing word counts. It rejects if the
        /// summed jargon words exceed the limit or if the gap plus the non-content-bearing jargon
        /// words does. Example with limit 1 and gap 0: a one-word jargon with no content-bearing
        /// word gives 0 + 1 = 1, so it passes; a two-word jargon gives 2 &gt; 1 and fails.
        /// </summary>
        private bool IsAppropriateForChainedProductName(Element productName, Element candidateProductName)
        {
            int distance = productName.GetWordDistance(candidateProductName);
            int contentBearingWordDistance = (int)productName.ContentBearingWordDistanceBetween(candidateProductName);
            JargonList jargonList = Provision.JargonList;
            // The cast result is the content-bearing word count between the two elements, which
            // feeds every later check.
            if (contentBearingWordDistance > m_distanceToNextProduct)	//if larger than maxium
            {	//if we're greater than the distance to the next product, finished
                return false;
            }
            //get productName's closest jargon to candidate product name.
            JargonTypes targetType = JargonTypes.BRand | JargonTypes.TM_JARGON | JargonTypes.GENERIC_JARGON |
                JargonTypes.TM_ORGANIZATION;	//any type of jargon -->that would be part of a name

            Location location = productName.Location;
            Location candidateLocation = candidateProductName.Location;
            Point pointA;
            Point pointB;
            // Orders the two locations so pointA is always the left element's end and pointB the
            // right element's start, which lets the same gap logic serve both leftward and
            // rightward chains.
            if (location < candidateLocation)
            {
                pointA = location.End;
                pointB = candidateLocation.Start;
            }
            else 
            {
                pointA = candidateLocation.End;
                pointB = location.Start;
            }
            int outType;
            Location betweenLocation = new Location(pointA, pointB);
            // An empty gap, with no brand, trademark, generic or organization jargon inside it,
            // accepts the candidate immediately.
            Jargon jargon = jargonList.FindJargonTypeWithinLocation(betweenLocation, targetType, out outType);
            if (jargon == null)
            {
                return true;
            }
            int jargonWords = jargon.GetWordCount();		//see how many words there between them
            if (jargonWords > m_distanceToNextProduct)	//if larger than maxium
            {	//if we're greater than the distance to the next product, finished
                return false;
            }
            int contentBearingScalewords = jargon.GetContentBearingWordCount();
            // scaleWords counts the jargon words that are not content-bearing; they are added to
            // the content-bearing gap because the gap count alone leaves them out.
            int scaleWords = jargonWords - contentBearingScalewords;
            if ((contentBearingWordDistance + scaleWords) > m_distanceToNextProduct)
            {	//if larger than maxium
                //if we're greater than the distance to the next product, finished
                return false;
            }
            //there are some words, keep looking.
            Point leftPoint = jargon.Location.End;
            // The next search starts at the found jargon's end, so each pass moves right toward
            // pointB and the loop ends when no more jargon lies in the remaining gap.
            betweenLocation = new Location(leftPoint, pointB);
            while (true)
            {
                jargon = jargonList.FindJargonTypeWithinLocation(betweenLocation, targetType, out outType);
                if (jargon == null)
                {
                    break;
                }
                // Word counts accumulate across every jargon entry in the gap, so several short
                // entries can together exceed the limit.
                jargonWords += jargon.GetWordCount();		//see how many words there between them
                if (jargonWords > m_distanceToNextProduct)	//if larger than maxium
                {	//if we're greater than the distance to the next product, finished
                    return false;
                }
                contentBearingScalewords += jargon.GetContentBearingWordCount();
                scaleWords = jargonWords - contentBearingScalewords;
                if ((contentBearingWordDistance + scaleWords) > m_distanceToNextProduct)
                {
                    //if we're greater than the distance to the next product, finished
                    return false;
                }

                leftPoint = jargon.Location.End;
                betweenLocation = new Location(leftPoint, pointB);
            }
            return true;
        }

        /// <summary>
        /// Spreads a new product name across the whole instrument by casting the provision's
        /// instrument ancestor to Instrument. It then gathers capitalized terms from every
        /// subprovision and, for each that almost matches the name, stores a PRODUCT_NAME-typed
        /// element in that term's own provision. Terms their provision already lists are skipped,
        /// so repeated calls add no duplicates.
        /// </summary>
        private void FindProductNameInstances(Element origProdName)
        {
            Instrument instrument = (Instrument)(Provision.GetAncestor(SourceElementType.INSTRUMENT));
            ElementList elementList = new ElementList();
            
            // Only capitalized terms are gathered, so quoted repeats of a product name elsewhere
            // are not marked by this step.
            instrument.AddToList(elementList, SourceElementType.SUBPROVISION, LocationType.CAPS);
            for (int j = 0; j <= elementList.UpperBound; j++)
            {
                MainElement element = (MainElement)elementList[j];
                if (origProdName.AlmostMatchesElement(element) && !element.Provision.ProductNames.ContainsElement(element))
                {
                    MainElement newElement = new MainElement(element);
                    newElement.Location.Type = LocationType.PRODUCT_NAME;
                    newElement.Provision.ProductNames.Add(newElement);
                }
            }
        }

        /// <summary>
        /// Builds the stored product name from a new MainElement made from the source term. Quoted
        /// terms lose one word at each side, and a final stemmable punctuation word is then trimmed
        /// from the right. The result is added only when the list holds no matching element, and
        /// only a newly added name triggers the instrument-wide instance search.
        /// </summary>
        private void CreateProductName(MainElement element)
        {
            MainElementList productNames = Provision.ProductNames;
            MainElement newProductName = new MainElement(element);
            if (newProductName.Location.Type == LocationType.QUOTES)
            {
                Provision.ReduceWordsOfLocationRight(newProductName.Location);
                Provision.ReduceWordsOfLocationLeft(newProductName.Location);
            }
            
            //if last character is a stemmable punctuation
            UIntArray wordCodes;
            newProductName.GetStemmedWordCodes(out wordCodes);
            // Reads the last stemmed word code of the element, after any quote trimming, to test
            // for trailing punctuation.
            uint lastCode = wordCodes.GetAt(wordCodes.GetUpperBound());
            if (Provision.Encoder.IsStemmablePunctuation((int)lastCode))
            {
                Provision.ReduceWordsOfLocationRight(newProductName.Location);
            }

            //add new productName if no similar product Name has been matched
            if(!productNames.ContainsElement(newProductName))
			{
                // The type is switched to PRODUCT_NAME only after the duplicate check, which
                // therefore compares the element while it still has its original type.
                newProductName.Location.Type = LocationType.PRODUCT_NAME;
                productNames.Add(newProductName);
                FindProductNameInstances(newProductName);
			}
        }

        private Provision m_provision;
		public Provision Provision
		{
			get{ return m_provision; }
			set{ m_provision = value; }
		}

        /// <summary>
        /// No initializer here, so the TM spacing default is 0, matching the fallback used in
        /// InitConfigurableVars.
        /// </summary>
        private int m_distanceToTMJargon;
        private int m_distanceToBrandJargon = 1;
        private int m_distanceToNextProduct = 1;
        private int m_maximumProductWords = 6;
        private int m_distanceToEntityJargon = 1;
	}
}
