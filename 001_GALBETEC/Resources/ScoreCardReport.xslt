<?xml version="1.0" encoding="utf-8"?>
<!--
	Complete report, score card: the traffic light of every area, of every category that holds
	answered subcategories, and of each of those subcategories, after a legend of the lights.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="yes" />

	<xsl:template match="/ScoreCard">
		<table class="info">
			<tr>
				<th><xsl:value-of select="Legend" /></th>
				<td><img src="images/GreenLight.gif" alt="Green" /><xsl:text> </xsl:text><xsl:value-of select="MeetsBestPractice" /></td>
				<td><img src="images/YellowLight.gif" alt="Yellow" /><xsl:text> </xsl:text><xsl:value-of select="NeedsImprovement" /></td>
				<td><img src="images/RedLight.gif" alt="Red" /><xsl:text> </xsl:text><xsl:value-of select="SeverlyLacking" /></td>
			</tr>
		</table>
		<table>
			<xsl:for-each select="Section[Category/SubCategory]">
				<tr><th><xsl:value-of select="Title" /></th><th colspan="2"><xsl:apply-templates select="trafficLightImage" /></th></tr>
				<xsl:for-each select="Category[SubCategory]">
					<tr><td><xsl:value-of select="Title" /></td><td colspan="2"><xsl:apply-templates select="trafficLightImage" /></td></tr>
					<xsl:for-each select="SubCategory">
						<tr><td></td><td><xsl:value-of select="subcategoryText" /></td><td><xsl:apply-templates select="trafficLightImage" /></td></tr>
					</xsl:for-each>
				</xsl:for-each>
			</xsl:for-each>
		</table>
	</xsl:template>

	<xsl:template match="trafficLightImage">
		<img src="images/{.}Light.gif" alt="{.}" />
	</xsl:template>
</xsl:stylesheet>
