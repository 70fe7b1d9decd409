<?xml version="1.0" encoding="utf-8"?>
<!--
	Complete report, situation analysis: one row per area with the traffic lights of its risk and
	defense distribution and of its security maturity.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="yes" />

	<xsl:template match="/SituationAnalysis">
		<table>
			<tr><th><xsl:value-of select="AoA" /></th><th><xsl:value-of select="RDD" /></th><th><xsl:value-of select="SM" /></th></tr>
			<xsl:for-each select="Row">
				<tr>
					<td><xsl:value-of select="AoA" /></td>
					<td align="center"><img src="images/{RiskDefenseDistribution}Light.gif" alt="{RiskDefenseDistribution}" /></td>
					<td align="center"><img src="images/{SecurityMaturity}Light.gif" alt="{SecurityMaturity}" /></td>
				</tr>
			</xsl:for-each>
		</table>
	</xsl:template>
</xsl:stylesheet>
